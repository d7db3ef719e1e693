/*
 * Namespaces that GameIniter.cs, FarmUIManager.cs and CameraManager.cs import. COTK.Controllers.IntroImpl
 * and COTK.Managers hold files that may stay out of the build; the others hold nothing in this checkout.
 */
namespace COTK.PluginAPI { }
namespace OBRONEX.NotationSystem { }
namespace model.guidestep { }
namespace game { }
namespace View.Utils { }
namespace CYMEZO.Common.Utils { }
namespace DrasaNia.Services { }
namespace CYMEZO.Notification { }
namespace CYMEZO.Network.Operations { }
namespace CYMEZO.Events { }
namespace CYMEZO.Controls { }
namespace CYMEZO.Game2 { }
namespace COTK.Controllers.IntroImpl { }
namespace COTK.Managers { }
