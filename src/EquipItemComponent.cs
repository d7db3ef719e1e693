/*
 * Fills one NGUI item slot from an Item: a numbered icon sprite taken from one of several atlases,
 * a rarity frame or a fragment chip, optional name, count and description labels, and a selection
 * marker, all layered by explicit widget depths. setEquipItem does the full setup and setIconOnly
 * shows icon and frame only. Both reset greying and the marker, and both keep the item so the
 * click, press and release handlers can pass it to the callbacks set through the listener setters.
 * Custom labels or greying must be applied after setting the item, because setup overwrites them.
 */
using System;
using UnityEngine;
using view;
using CYMEZO.Game;

public class EquipItemComponent : UIComponent
{
	/// <summary>
	/// Last item given to setEquipItem or setIconOnly; while it is null the input handlers only
	/// log.
	/// </summary>
	private Item equipItem;
	
	public Transform quantityInfo;
	public Transform nameInfo;
	public Transform background;
	public Transform equipIcon;
	public Transform selectedIcon;
	public Transform equipChip;
	public Transform equipDesc;

	private OnEvent onItemClicked;
	private OnEvent onItemPressed;
	private OnEvent onItemReleased;
	private EquipItemList owner;
	
	private bool selected = false;
	
	private bool isInited = false;
	
	private static readonly string ChipsPrefix = "eqpt-";
	
	private static readonly string BGPrefix = "Generals-";
	
	/// <summary>
	/// Rarity 1 to 6 selects entries 0 to 5, so rarity 3 gives frame sprite "Generals-blue" or chip
	/// sprite "eqpt-blue"; a rarity of 0 or less leaves the previous sprite in place.
	/// </summary>
	private static readonly string[] BGName = new string[] { "gray", "green", "blue", "purple", "orange", "gold" };
	
	
	/// <summary>
	/// Indexed by whatever utils.HeroUtils.getHeroPrefabIndex returns for a numeric icon ID, so it
	/// needs an entry for every such index.
	/// </summary>
	public UIAtlas[] atlasPrefabs;
	

	public void setEquipItemList(EquipItemList owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// A null item does nothing, so the slot keeps showing its previous item; depth is the base for
	/// all of the slot's widgets.
	/// </summary>
	public void setEquipItem(Item equipItem, int depth = 0)
	{
		if (equipItem != null)
		{
			// Labels sit at base+20, above every sprite. Above the icon come the frame and chip
			// one higher, then the marker. With base 0 and prefab index 2, the icon is 8, frame
			// and chip 9, marker 10 and labels 20.
			nameInfo.GetComponent<UILabel>().depth = 20 + depth;
			quantityInfo.GetComponent<UILabel>().depth = 20 + depth;
			equipIcon.GetComponent<UISprite>().depth = depth + 6 + utils.HeroUtils.getHeroPrefabIndex(equipItem.ItemID);
			background.GetComponent<UISprite>().depth = equipIcon.GetComponent<UISprite>().depth + 1;
			selectedIcon.GetComponent<UISprite>().depth = background.GetComponent<UISprite>().depth + 1;
			if (equipChip != null)
			{
				equipChip.GetComponent<UISprite>().depth = background.GetComponent<UISprite>().depth;
			}
			if (equipDesc != null)
			{
				equipDesc.GetComponent<UILabel>().depth = 20 + depth;
			}
			// Fragments get the chip instead of the frame, and only reagents and tokens show their
			// name. The fragment test runs first, so an item that matches both is handled as a
			// fragment.
			bool isFragment = false;
			bool isBluprintReg = false;
			if (equipItem.Data != null && ItemHelper.IsEquipFragment(equipItem.Data))
			{
				isFragment = true;
			}
			else if (equipItem.Data != null && (equipItem.Data.Type == ItemType.Reagent || equipItem.Data.Type == ItemType.Token))
			{
				isBluprintReg = true;
			}
			if (equipDesc != null)
			{
				equipDesc.GetComponent<UILabel>().text = string.Empty;
			}
			nameInfo.GetComponent<UILabel>().color = Color.white;
			if (equipItem.Data == null)
			{
				nameInfo.GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				if (equipItem.Data.Type == ItemType.Reagent || equipItem.Data.Type == ItemType.Token || equipItem.Data.Type == ItemType.Reagent)
				{
					nameInfo.GetComponent<UILabel>().text = equipItem.Data.Name;
				}
				else
				{
					nameInfo.GetComponent<UILabel>().text = string.Empty;
				}
				// A count of 0 or 1 shows nothing; 5 shows "5".
				if (equipItem.Number <= 1)
				{
					quantityInfo.GetComponent<UILabel>().text = string.Empty;
				}
				else 
				{
					quantityInfo.GetComponent<UILabel>().text = equipItem.Number + string.Empty;
				}
				if (!string.IsNullOrEmpty(equipItem.Data.Icon))
				{
					// Icon must be a decimal number or int.Parse throws. The sprite name is that
					// number written back, so "007" looks up sprite "7".
					int headID = int.Parse(equipItem.Data.Icon);
					equipIcon.GetComponent<UISprite>().atlas = atlasPrefabs[utils.HeroUtils.getHeroPrefabIndex(headID)];
					equipIcon.GetComponent<UISprite>().spriteName = headID + string.Empty;
				}
				if (isBluprintReg)
				{
					if (equipChip != null)
					{
						equipChip.gameObject.SetActive(false);
					}
					background.gameObject.SetActive(true);
					if (equipItem.Data.Rarity > 0)
					{
						background.GetComponent<UISprite>().spriteName = BGPrefix + BGName[(int)equipItem.Data.Rarity - 1];
					}
				}
				else 
                if (isFragment && equipChip != null)
				{
					background.gameObject.SetActive(false);
					equipChip.gameObject.SetActive(true);
					if (equipItem.Data.Rarity > 0)
					{
						equipChip.GetComponent<UISprite>().spriteName = ChipsPrefix + BGName[(int)equipItem.Data.Rarity - 1];
					}
				}
				else
				{
					if (equipChip != null)
					{
						equipChip.gameObject.SetActive(false);
					}
					background.gameObject.SetActive(true);
					if (equipItem.Data.Rarity > 0)
					{
						background.GetComponent<UISprite>().spriteName = BGPrefix + BGName[(int)equipItem.Data.Rarity - 1];
					}
				}
			}
			// setGrey(false) sets the name colour to white again, so a caller must apply any name
			// colour after this call.
			setGrey(false);
			quantityInfo.localScale = Vector3.one;
			utils.NGUItools.ShowGameObject(selectedIcon.gameObject, false);
			this.equipItem = equipItem;
		}
	}
	
	/// <summary>
	/// Name and quantity labels are deactivated here, and setEquipItem never reactivates them, so a
	/// reused slot stays without labels.
	/// </summary>
	public void setIconOnly(Item equipItem, int depth = 0)
	{
		if (equipItem != null)
		{
			nameInfo.GetComponent<UILabel>().depth = 20 + depth;
			quantityInfo.GetComponent<UILabel>().depth = 20 + depth;
			equipIcon.GetComponent<UISprite>().depth = depth + 6 + utils.HeroUtils.getHeroPrefabIndex(equipItem.ItemID);
			background.GetComponent<UISprite>().depth = equipIcon.GetComponent<UISprite>().depth + 1;
			selectedIcon.GetComponent<UISprite>().depth = background.GetComponent<UISprite>().depth + 1;
			if (equipChip != null)
			{
				equipChip.GetComponent<UISprite>().depth = background.GetComponent<UISprite>().depth;
			}
			if (equipDesc != null)
			{
				equipDesc.GetComponent<UILabel>().depth = 20 + depth;
			}
			isInited = true;
			bool isFragment = false;
			if (equipDesc != null)
			{
				equipDesc.GetComponent<UILabel>().text = string.Empty;
			}
			if (ItemHelper.IsEquipFragment(equipItem.Data))
			{
				isFragment = true;
			}
			
			if (isFragment && equipChip != null)
			{
				background.gameObject.SetActive(false);
				equipChip.gameObject.SetActive(true);
				if (equipItem.Data.Rarity > 0)
				{
					equipChip.GetComponent<UISprite>().spriteName = ChipsPrefix + BGName[(int)equipItem.Data.Rarity - 1];
				}
			}
			else
			{
				if (equipChip != null)
				{
					equipChip.gameObject.SetActive(false);
				}
				background.gameObject.SetActive(true);
				if (equipItem.Data.Rarity > 0)
				{
					background.GetComponent<UISprite>().spriteName = BGPrefix + BGName[(int)equipItem.Data.Rarity - 1];
				}
			}
			nameInfo.GetComponent<UILabel>().color = Color.white;
			quantityInfo.gameObject.SetActive(false);
			nameInfo.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(equipItem.Data.Icon))
			{
				int headID = int.Parse(equipItem.Data.Icon);
				equipIcon.GetComponent<UISprite>().atlas = atlasPrefabs[utils.HeroUtils.getHeroPrefabIndex(headID)];
				equipIcon.GetComponent<UISprite>().spriteName = headID + string.Empty;
			}
			background.gameObject.SetActive(true);
			if (equipItem.Data.Rarity > 0)
			{
				background.GetComponent<UISprite>().spriteName = BGPrefix + BGName[(int)equipItem.Data.Rarity - 1];
			}
			utils.NGUItools.ShowGameObject(selectedIcon.gameObject, false);
			quantityInfo.localScale = Vector3.one;
			setGrey(false);
			this.equipItem = equipItem;
		}
	}
	
	public Item getEquipItem()
	{
		return this.equipItem;
	}
	
	private void setSelected(bool selected)
	{
		if (selected)
		{
			if (!selectedIcon.gameObject.active)
			{
				selectedIcon.gameObject.SetActive(true);
			}
		}
		else 
		{
			if (selectedIcon.gameObject.active)
			{
				selectedIcon.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each listener setter turns the object's collider on so the slot can receive input; the
	/// collider must exist or this throws.
	/// </summary>
	public void setClickListener(OnEvent onClick)
	{
		gameObject.collider.enabled = true;
		onItemClicked = onClick;
	}
	
	public void setPressListener(OnEvent onPress)
	{
		gameObject.collider.enabled = true;
		onItemPressed = onPress;
	}
	
	public void setReleaseListener(OnEvent onRelease)
	{
		gameObject.collider.enabled = true;
		onItemReleased = onRelease;
	}

	/// <summary>
	/// Puts free status text into the quantity label; it replaces the count until the item is set
	/// again.
	/// </summary>
	public void setLabel(string status, Color color)
	{
		quantityInfo.GetComponent<UILabel>().text = status + string.Empty;
		quantityInfo.GetComponent<UILabel>().color = color;
	}
	
	public void setNameLabel(string name, Color color)
	{
		nameInfo.GetComponent<UILabel>().text = name + string.Empty;
		nameInfo.GetComponent<UILabel>().color = color;
	}
	
	public void setDescLabel(string desc, Color color)
	{
		if (equipDesc != null)
		{
			equipDesc.GetComponent<UILabel>().text = desc + string.Empty;
			equipDesc.GetComponent<UILabel>().color = color;
		}
	}
	
	/// <summary>
	/// The whole slot is recoloured through utils.NGUItools, and the name colour is overwritten,
	/// replacing any colour from setNameLabel.
	/// </summary>
	public void setGrey(bool grey)
	{
		if (grey)
		{
			utils.NGUItools.SpriteChangeToGrey(gameObject, true);
			nameInfo.GetComponent<UILabel>().color = Color.gray;
		}
		else 
		{
			utils.NGUItools.SpriteChangeToColor(gameObject, Color.white, true);
			nameInfo.GetComponent<UILabel>().color = Color.white;
		}
		
	}

	public void onClick()
	{
		if (equipItem != null)
		{
			Debug.Log("equipItem idx: " + equipItem.ItemID);
			if (onItemClicked != null)
			{
				onItemClicked(equipItem);
			}
		}
		else 
		{
			Debug.Log("null equipItem");
		}
	}
	
	public void onRelease()
	{
		if (equipItem != null)
		{
			Debug.Log("equipItem idx: " + equipItem.ItemID);
			if (onItemReleased != null)
			{
				onItemReleased(equipItem);
			}
		}
		else 
		{
			Debug.Log("null equipItem onRelease");
		}
    }

    public void onPress()
    {
        if (equipItem != null)
        {
            Debug.Log("equipItem idx: " + equipItem.ItemID);
            if (onItemPressed != null)
            {
                onItemPressed(equipItem);
            }
        }
        else
        {
            Debug.Log("null equipItem onPress");
        }
    }
}
