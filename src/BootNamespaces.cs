/*
 * Namespaces that GameIniter.cs and FarmUIManager.cs import and that hold nothing in this checkout.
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
