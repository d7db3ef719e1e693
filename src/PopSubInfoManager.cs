/*
 * Shows a name-and-description tooltip loaded from a prefab and, when given a root object, places
 * it above that object. open stores the three arguments; the instantiation callback then fills the
 * menu, lets it resize to the text and moves the window.
 */
using System.Collections.Generic;
using UnityEngine;
using ui;

public class PopSubInfoManager : PopManager
{
    // 弹出框
    protected const string UI_PREFAB = "PopSubInfoMenu";

    // 显示的菜单
    protected PopSubInfoMenu menu;
    protected GameObject window;
    // 是否需要刷新菜单
    protected bool needRefresh = false;
    protected bool MenuLoaded = false; //预设体是否加载完成

    #region 构造和析构函数

    public PopSubInfoManager()
        : base()
    {

    }

    #endregion 构造和析构函数

    private string name = string.Empty;
    private string desc = string.Empty;
    private GameObject root;
    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Expects a list of at least three entries: name, description and the anchor object. Null
    /// entries keep the defaults.
    /// </summary>
    public override void open(object arg)
    {
        //参数: arg[0]:name  arg[1]:desc  arg[2]:root
        if (arg != null)
        {
            List<object> paramList = (List<object>)arg;
            if (paramList[0] != null)
            {
                name = (string)paramList[0];
            }
            if (paramList[1] != null)
            {
                desc = (string)paramList[1];
            }
            if (paramList[2] != null)
            {
                root = (GameObject)paramList[2];
            }
        }

        string[] prefabList = new string[] { UI_PREFAB };
        OnInstantiateOver[] instantiateList = new OnInstantiateOver[] { onInstantiated };

        UIManager.getInstance().openUI(prefabList, onOpenCompleted, instantiateList, anchor, false);
	}
    void onOpenCompleted(GameObject go)
    {
    }
    /// <summary>
    /// 预设体加载回调
    /// </summary>
    /// <param name="window"></param>
    void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopSubInfoMenu>();

            menu.registerCloseClick(close);

            MenuLoaded = true;
            needRefresh = true;

            // Text is set and AutoFit runs before measuring, so the stretch sprite height used
            // below reflects the fitted text.
            initData();

            if (root != null)
            {
                // The vertical offset is half the root's collider height plus half the tooltip
                // sprite height. For example, a collider of 100 and a sprite of 60 give 50 + 30 =
                // 80. Without a BoxCollider the offset is 0.
                float height = 0;
                if (root.GetComponent<BoxCollider>() != null)
                {
                    height = root.GetComponent<BoxCollider>().size.y / 2
                        + menu.strectch.GetComponent<UISprite>().height / 2;
                }

                this.window.transform.localScale = Vector3.one;
                // The world position is copied from root first, then the offset is added in local
                // space.
                this.window.transform.position = root.transform.position;
                this.window.transform.localPosition += new Vector3(0, height, 0);
            }
        }
    }

    private void initData()
    {
        if (menu != null)
        {
            menu.setName(name);
            menu.setDesc(desc);

            menu.AutoFit();
        }
    }
}
