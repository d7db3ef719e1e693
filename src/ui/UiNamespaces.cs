/*
 * Namespaces that UI files import (QuestComponent.cs, UITowerThemeManager.cs,
 * view/ui/UIBattleLegendManager.cs) and that hold nothing in this checkout.
 */
namespace OBRONEX.UPORPG { }
namespace COTK.Common { }
namespace COTK.Core.Event { }
namespace COTK.Net { }
namespace CYMEZO.Net { }
namespace model.bag.process { }
namespace model.core { }
namespace model.hero.process { }
namespace model.mail.process { }
namespace model.vip.process { }
