/*
 * Test setup that waits until the game manager's config reports ready, then highlights the login
 * button once through the guide manager with an empty callback. InitOver keeps Update from doing
 * this again on later frames.
 */
using UnityEngine;
using model;
using CYMEZO.Game;
using OBRONEX;
using OBRONEX.IntroSystem;
using DrasaNia.Framework;
using COTK;

namespace CYMEZO.Test
{
    public class TestIniter : MonoBehaviour
    {
        #region 测试变量

        public GameObject loginBtn;
        public GameObject parent;
        private string[] formName = new string[]{ "长蛇阵",
														"锋矢阵",
														"车悬阵",
														"鱼鳞阵",
														"十字阵",
														"雁行阵",
														"鹤翼阵",
														"八卦阵"};
        private string[] formDesc = new string[]{"提高移动力",
														"提高物理攻击力",
														"提高爆击率",
														"提高防御力",
														"提高法术抵抗",
														"提高闪避率",
														"提高法术攻击力",
														"提高初始怒气和恢复速度"};
        #endregion

        #region 生命周期

        // Use this for initialization
        void Start()
        {
        }

        #endregion 生命周期
        bool InitOver = false;
        // Update is called once per frame
        void Update()
        {
            if (GameManager.getInstance().getConfig() != null && GameManager.getInstance().getConfig().isReady && !InitOver)
            {
                // Set before the highlight call, so the setup is not retried even if that call
                // throws.
                InitOver = true;

                UIGuideManager.INSTANCE.SetClickButtonHighlight(loginBtn.transform, () =>
                    {

                    }, 1);
            }
        }
    }
}
