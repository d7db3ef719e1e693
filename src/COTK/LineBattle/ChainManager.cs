/*
 * Handles team combos, called chains, in two ways. InitChain asks ChainHelper which chains a
 * team's hero IDs trigger, adds each chain attribute as an amplifier to every member hero and
 * sends that hero a CHAIN_TRIGGERED event. OnBattleEvent reacts to BATTLE_SKILLOVER by gathering
 * the active units on the skill user's side and passing them to TriggerChainSkill.
 * TriggerChainSkill rolls the battle's random source for each chain member and tells each hit
 * teammate to fire a skill. All members are static and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using model;
using COTK.GM;
using COTK.Models;
using COTK.Helpers;
using UnityEngine;
using OBRONEX.BattleModel;
using CYMEZO.Game;
using DrasaNia.Framework;
using model.fury;

namespace COTK.LineBattle
{
    public class ChainManager
    {
        public ChainManager()
        {
        }

        public static void InitChain(List<HeroUnitModel> heroes)
        {
            // Unit IDs are mob IDs, so they are mapped to hero IDs before the chain lookup.
            List<BuffSource> chains = ChainHelper.GetTriggeredChain(heroes.Select(u=>MobIDTransfer.MobID2HeroID(u.getID())).ToList());

            foreach (BuffSource chain in chains)
            {
                foreach (AttributeValue attribute in chain.AttributeList)
                {
                    // One event is built per attribute and sent to every member hero of that
                    // chain.
                    BattleEvent battleEvent = new BattleEvent(BattleEventType.CHAIN_TRIGGERED);
                    battleEvent.AddArg(TxtConstants.TXT_CHAIN_TRIGGER + " " + LanguageCache.Get(attribute.Type.ToString()) + " " + TxtConstants.TXT_PROMOTE);
                    foreach (HeroUnitModel hero in heroes)
                    {
                        if (ChainHelper.IsHeroInBuff(chain, hero.getID()))
                        {
							// PercentageValue is read as a percent added to a base of 1, and Value
							// is the flat part of the modifier.
							hero.character.AddAttributeAmplifier(AttributeHelpers.GetAttributeIndex(attribute.Type),
							                                     new LinearModifier(0,(float)(1+attribute.PercentageValue/100),attribute.Value),
							                                     false);
                            hero.NotifyAll(battleEvent);
                        }
                    }
                }
            }
        }

		public static void OnBattleEvent(GameEvent evt)
		{
			// Only skill-over events with at least one argument are handled. The first argument is
			// cast to the skill user, and every active unit on its side is cast to HeroUnitModel.
			if (evt != null && evt.getName() == EventConstants.BATTLE_SKILLOVER && evt.getArgs().Count() > 0)
			{
				HeroUnitModel hero = (HeroUnitModel)evt.getArgs()[0];
				List<HeroUnitModel> teamMember = GameManager.getInstance().battleManager.GetActiveBattleUnit().Where(u => u.getGameSide() == hero.getGameSide()).ToList().Select(u => (HeroUnitModel)u).ToList();
				TriggerChainSkill(hero, teamMember);
			}
		}

		public static void TriggerChainSkill(HeroUnitModel trigger,List<HeroUnitModel>teamMember)
		{
			HashSet<HeroUnitModel>triggerSet = new HashSet<HeroUnitModel>();
			if (trigger != null && teamMember != null)
			{
				FuryRecorder recorder = GameManager.getInstance().battleManager.GetFuryRecorder(trigger.getGameSide());
				try
				{
					//根据已有触发条件，找到拥有这样条件的连携技
					List<BuffSource> chainInTeam = ChainHelper.GetChainInTeam(trigger, teamMember);

					foreach (BuffSource chain in chainInTeam)
					{
						//遍历这个队伍中的英雄
						foreach (HeroUnitModel u in teamMember)
						{
							HeroSource hero = SourceCache<HeroSource>.GetSource(MobIDTransfer.MobID2HeroID(u.getID()));
							List<String> triggerName = ChainHelper.HeroIDToName(chain.HeroList);
							if (hero != null && triggerName != null && triggerName.Contains(hero.Name))
							{
								float rand = GameManager.getInstance().battleManager.battleEnvironment.RandNextDouble();
								// SkillLinkPercent is in hundredths of a percent: 2500 gives a
								// 0.25 threshold, so a roll of 0.2 triggers and 0.3 does not. A
								// hero in several chains gets a roll for each, but the set keeps
								// it only once.
								if (rand <= chain.SkillLinkPercent / 10000f)
								{
									triggerSet.Add(u);
								}
							}
						}
					}

					// The skill user is removed, so only its teammates fire a skill.
					triggerSet.Remove(trigger);

					foreach (HeroUnitModel u in triggerSet)
					{
						GameEvent gameEvent = new GameEvent(EventConstants.EVT_TRIGGER_SKILL);
						u.NotifyAll(gameEvent);
					}
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}

			}
		}
    }
}
