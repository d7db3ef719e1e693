/*
 * On start asks the GameManager to initialise configuration with a true flag; AddItem has an empty
 * body.
 */
using UnityEngine;
using model;
using OBRONEX;
using ui;
using DrasaNia.Framework;
using utils;
using OBRONEX.BundleManager;

public class TestGUIScript : UIComponent
{
	public GameObject heroList;
	private int count = 0;

	public void Start()
	{
		GameManager.getInstance().initConfiguration(true);
	}
	
	public void AddItem() {
	}
}
