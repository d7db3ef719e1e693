/*
 * Fills one hero head slot from a HeroContainer: the head icon (first number of the hero's Icon,
 * taken from one of several atlases), the star frame, the level and name labels, the nation
 * (faction) icon, a selection marker, an optional HP bar and a free description line. setFragment
 * shows a hero fragment with its collected/needed count in the level label. setHeadWithArgs shows only the parts listed (all of them when
 * the list is null, as setHero does). The click, press and release
 * handlers pass the container to the callbacks set through the listener setters, which also turn
 * the collider on. Long presses are reported by NGUI as a press held past LONG_PRESS seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using model.hero;

public class HeroHeadComponent : UIComponent
{
    public enum HeroHeadPart
    {
        commonBG,
        Background,
        rarity,
        prop,
        name,
    }

    public const float LONG_PRESS = 0.5f;

    private static readonly string BGPrefix = "Generals-";

    /// <summary>
    /// Star level 1 to 6 selects entries 0 to 5, the same frames as the item slots use.
    /// </summary>
    private static readonly string[] BGName = new string[] { "gray", "green", "blue", "purple", "orange", "gold" };

    private static readonly string NationPrefix = "nation-";

    public Transform background;
    public Transform headIcon;
    public Transform hpBar;
    public Transform levelInfo;
    public Transform nameInfo;
    public Transform rarityInfo;
    public Transform descInfo;
    public Transform nationIcon;
    public Transform selectedIcon;

    /// <summary>
    /// Indexed by utils.HeroUtils.getHeroPrefabIndex of the icon number.
    /// </summary>
    public UIAtlas[] atlasPrefabs;

    private HeroContainer hero;
    private OnEvent onHeroClicked;
    private OnEvent onHeroPressed;
    private OnEvent onHeroReleased;
    private OnEvent onHeroLongPressed;
    private float pressTime = -1f;

    public void setHeadWithArgs(HeroContainer container, List<HeroHeadPart> parts = null)
    {
        hero = container;
        if (container == null || container.Hero == null)
        {
            return;
        }
        var data = container.Hero.Data;
        List<int> icons = data.GetHeadIcon();
        if (icons.Count > 0)
        {
            UISprite icon = headIcon.GetComponent<UISprite>();
            int atlas = utils.HeroUtils.getHeroPrefabIndex(icons[0]);
            if (atlasPrefabs != null && atlas < atlasPrefabs.Length)
            {
                icon.atlas = atlasPrefabs[atlas];
            }
            icon.spriteName = icons[0] + string.Empty;
        }
        bool showBG = parts == null || parts.Contains(HeroHeadPart.Background) || parts.Contains(HeroHeadPart.commonBG);
        background.gameObject.SetActive(showBG);
        if (showBG && data.StarLevel > 0)
        {
            background.GetComponent<UISprite>().spriteName = BGPrefix + BGName[Mathf.Min(data.StarLevel, BGName.Length) - 1];
        }
        rarityInfo.gameObject.SetActive(parts == null || parts.Contains(HeroHeadPart.rarity));
        nationIcon.GetComponent<UISprite>().spriteName = NationPrefix + (int)data.FactionType;
        showNation(parts == null || parts.Contains(HeroHeadPart.prop));
        nameInfo.gameObject.SetActive(parts == null || parts.Contains(HeroHeadPart.name));
        nameInfo.GetComponent<UILabel>().text = data.Name;
        levelInfo.gameObject.SetActive(container.type == ContainerType.HERO_WHOLE);
        levelInfo.GetComponent<UILabel>().text = "Lv." + container.Hero.Level;
        levelInfo.localScale = Vector3.one;
        descInfo.GetComponent<UILabel>().text = string.Empty;
        showHpBar(false);
        setSelected(false);
        setGrey(false);
    }

    public void setHero(HeroContainer container)
    {
        setHeadWithArgs(container, null);
    }

    /// <summary>
    /// A fragment shows its head and frame, and "collected/needed" in the level label.
    /// </summary>
    public void setFragment(HeroContainer container)
    {
        List<HeroHeadPart> parts = new List<HeroHeadPart>();
        parts.Add(HeroHeadPart.Background);
        setHeadWithArgs(container, parts);
        setLabel(container.FragmentCount + "/" + container.FragmentTotal, Color.white);
    }

    public void setSelected(bool selected)
    {
        selectedIcon.gameObject.SetActive(selected);
    }

    public void showNation(bool show)
    {
        nationIcon.gameObject.SetActive(show);
    }

    public HeroContainer getHero()
    {
        return hero;
    }

    public void setGrey(bool grey)
    {
        if (grey)
        {
            utils.NGUItools.SpriteChangeToGrey(gameObject, true);
        }
        else
        {
            utils.NGUItools.SpriteChangeToColor(gameObject, Color.white, true);
        }
    }

    /// <summary>
    /// Puts a status text into the level label, replacing the level until the hero is set again.
    /// </summary>
    public void setLabel(string text, Color color)
    {
        levelInfo.gameObject.SetActive(true);
        levelInfo.GetComponent<UILabel>().text = text;
        levelInfo.GetComponent<UILabel>().color = color;
    }

    public void setDesc(string text, Color color)
    {
        descInfo.gameObject.SetActive(true);
        descInfo.GetComponent<UILabel>().text = text;
        descInfo.GetComponent<UILabel>().color = color;
    }

    public void showHpBar(bool show)
    {
        hpBar.gameObject.SetActive(show);
    }

    public void setClickListener(OnEvent onClick)
    {
        gameObject.collider.enabled = true;
        onHeroClicked = onClick;
    }

    public void setPressListener(OnEvent onPress)
    {
        gameObject.collider.enabled = true;
        onHeroPressed = onPress;
    }

    public void setReleaseListener(OnEvent onRelease)
    {
        gameObject.collider.enabled = true;
        onHeroReleased = onRelease;
    }

    public void setLongPressListener(OnEvent onLongPress)
    {
        gameObject.collider.enabled = true;
        onHeroLongPressed = onLongPress;
    }

    void OnClick()
    {
        if (hero != null && onHeroClicked != null)
        {
            onHeroClicked(hero);
        }
    }

    void OnPress(bool isDown)
    {
        if (hero == null)
        {
            return;
        }
        if (isDown)
        {
            pressTime = Time.time;
            if (onHeroPressed != null)
            {
                onHeroPressed(hero);
            }
        }
        else
        {
            if (pressTime >= 0 && Time.time - pressTime >= LONG_PRESS && onHeroLongPressed != null)
            {
                onHeroLongPressed(hero);
            }
            pressTime = -1f;
            if (onHeroReleased != null)
            {
                onHeroReleased(hero);
            }
        }
    }
}
