/*
 * Base class for the pop-up managers. It holds the anchor that subclasses pass to UIManager as the
 * load position, and the prefab name used to close the window. close asks MainUIManager to close
 * this pop-up by that name. The other entry points only log a warning until a subclass overrides
 * them.
 */
using UnityEngine;


    /// <summary>
    /// 弹窗管理器
    /// </summary>
    public class PopManager : MonoBehaviour, IUIManager
    {
        /// <summary>
        /// 界面加载位置
        /// </summary>
        public Transform anchor;
        /// <summary>
        /// 界面预设名称
        /// </summary>
        public string uiname;

        /// <summary>
        /// 关闭界面
        /// </summary>
        /// <param name="arg">参数</param>
        public virtual void close(object arg = null)
        {
            // With no uiname set, close does nothing.
            if (this.uiname != null)
                MainUIManager.getInstence().closePopWindows(this, arg, this.uiname);
        }
        #region HACK 没有实例化UIManager时候，镜像一个接口
        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="arg">参数</param>
        public virtual void open(object arg = null)
        {
            // Subclasses must override open to load anything; the base version only warns.
            Debug.LogWarning("open do nothing");
        }
        /// <summary>
        /// 重新打开界面
        /// </summary>
        /// <param name="arg">参数</param>
        public virtual void reopen(object arg = null)
        {
            Debug.LogWarning("reopen do nothing");
        }
        /// <summary>
        /// 销毁界面
        /// </summary>
        /// <param name="arg">参数</param>
        public virtual void destory(object arg = null)
        {
            Debug.LogWarning("destory do nothing");
        }
        /// <summary>
        /// 隐藏界面
        /// </summary>
        /// <param name="arg">参数</param>
        public virtual void hide(object arg = null)
        {
            Debug.LogWarning("hide do nothing");
        }
        #endregion
    }
