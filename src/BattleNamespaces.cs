/*
 * Namespaces that battle files (SkillBar, BattleResultUIManager, CheckOutState, StaticUnitController,
 * BattleInfoHelper, the bullet renderer) import and that hold nothing in this checkout.
 */
namespace COTK.Views.GUI { }
namespace COTK.Models.Gameplay { }
namespace CYMEZO.Utility { }
namespace COTK.Debuggers { }
namespace COTK.Controllers.Cards { }
namespace COTK.Database { }
namespace COTK.Services { }
namespace COTK.GUI { }
namespace COTK.Tools.Statistics { }
namespace Radical { }
namespace OBRONEX.DataCenter { }
