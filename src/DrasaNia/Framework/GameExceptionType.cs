/*
 * Error codes the game server returns in a Fail message (Int slot 0). The numbers are shared by the
 * client and the server stand-in, which both use this enum; ServiceNotSupported is the server's
 * answer to a request type it has no handler for.
 */
namespace DrasaNia.Framework
{
	public enum GameExceptionType
	{
		None = 0,
		Success = 1,
		Unknown = 2,
		InvalidPassport = 3,
		ServerOffline = 4,
		ServerNotEnableRegister = 5,
		ServiceNotSupported = 6,

		PassportRegisterSuccess = 10,
		PassportRegisterError = 11,
		CreateGamerGamerNameExists = 12,
		CreateGamerInvalidGamerNameLength = 13,
		CreateGamerSensityName = 14,

		GamerSignAlready = 20,
		GamerOnlineRewardIsNotReady = 21,
		GamerCDKeyHasUsed = 22,
		GamerCDKeyIsInvalid = 23,
		HeroIsFull = 24,
		QuestIsNotFound = 25,
		QuestHasAlreadyCompleted = 26,
		RewardTotalNumberMax = 27,
		ChatInvalidTarget = 28,
		TargetIsNotOnline = 29,

		GamerIsInGuild = 40,
		GamerNotInGuild = 41,
		GuildAlreadyHasGamerApply = 42,
		GuildGamerApplyExpired = 43,
		GuildGamerHasNoPermission = 44,
		GuildGamerIsLeader = 45,
		GuildGamerLevelIsTooLow = 46,
		GuildGamerNumberMax = 47,
		GuildHasNoTargetGamer = 48,
		GuildIsNotExits = 49,
		GuildLikeTimesIsMax = 50,
		GuildNameHasExits = 51,
		GuildNameInvalid = 52,
		GuildNoLikeMoney = 53,
		GuildQuitTimeIsTooShort = 54,
		GuildRequestNumberMax = 55,
		GuildTargetInLikeList = 56,
		CannotLikeYourSelf = 57,

		GuildBossCannotChallenge = 60,
		GuildBossChallengeInCooldown = 61,
		GuildBossHasNoChallenger = 62,
		GuildBossIsDead = 63,
		GuildBossIsLocked = 64,
		GuildBossIsNotDead = 65,

		LegendIsLocked = 70,
		NotEnoughValue = 71,
		TimesIsMax = 72,
		TowerIsNotReady = 73,
	}
}
