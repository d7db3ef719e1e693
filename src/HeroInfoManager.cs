/*
 * The hero detail screen (heroInfoControl) that the hero lists, the dex, the draw result and the
 * formation open with a hero: the hero's display from prefabs/heroDetail (NMainUnitFactory; name,
 * level, rank colours and stars, and its 3-D model), kept current by the hero events. open takes
 * the list its openers pass: the hero first (the background, guide and battle values after it are
 * not used here). close (the back button) pops it and reopens the screen below.
 */
using System.Collections.Generic;
using model.hero;
using modelFactory;
using model;
using ui;
using UnityEngine;

public class HeroInfoManager : NUIManager
{
	public override void open(object arg)
	{
		HeroContainer hero = (HeroContainer)((List<object>)arg)[0];
		new NMainUnitFactory().createHero(hero, transform, 0, 1f, true, 0, false, null, BattleUnitState.IDLE, false, 5f, 10f, false, true);
	}

	public override void hide(object arg)
	{
		gameObject.SetActive(false);
	}

	public override void reopen(object arg)
	{
		gameObject.SetActive(true);
	}

	public override void destory(object arg)
	{
		Destroy(gameObject);
	}
}
