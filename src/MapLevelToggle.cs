/*
 * One level button in the map grid. SetMapNowLevel tints it and enables it only when its 1-based
 * index is within the unlocked range, and labels it "map-level". Selecting it, by code through
 * isOn or by the player through the toggle, writes its index to GameConst.currentMapLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapLevelToggle : MonoBehaviour
{
	private int _mapLevelIndex;
	[HideInInspector]
	public Toggle _mapToggle;
	public List<Image> _starImageList = new List<Image>();
	private Image _toggleBg;
	private Text _mapLevel;
    private Color _lockStarColor;
    private Color _lockBgColor;
	public int MapLevelIndex {
		get { return _mapLevelIndex; }
		set { _mapLevelIndex = value;}
	}

	public bool isOn {
		set { 
			// The level is recorded directly before the toggle changes, not left to the change
			// callback alone.
			GameConst.GetInstance().currentMapLevel = _mapLevelIndex;
			_mapToggle.isOn = value; 
		}
	}
	void Awake()
	{
        // 1/1.5 ≈ 0.67 gives a dimmed grey for locked stars and backgrounds.
        _lockStarColor = new Color(1 / 1.5f, 1 / 1.5f, 1 / 1.5f,1);
        _lockBgColor = new Color(1 / 1.5f, 1 / 1.5f, 1 / 1.5f, 1);
		_mapToggle = gameObject.GetComponent<Toggle>();
		_toggleBg = GameUtility.FindDeepChild<Image>(gameObject, "Image_BG");
		_mapLevel = GameUtility.FindDeepChild<Text>(gameObject, "Text_Level");

		EventTriggerListener.OnToggleValueChangedListener(_mapToggle, OnToggleValueChanged);
	}

	public void SetMapNowLevel(int nowMapIndex,int mapLevel=1,int levelStars=1)
	{
		// Unlocked when this index is at or below the unlocked level. The first levelStars stars
		// turn white and the rest stay grey; with 3 stars and levelStars 1, only the first lights.
		if (nowMapIndex >= _mapLevelIndex) {
			_toggleBg.color = Color.white;
            int index = 1;
			foreach (Image im in _starImageList) {
				if (levelStars >= index)
				{
					im.color = Color.white;
				}
				else
				{
					im.color = _lockStarColor;
				}
				index++;
			}
		} else {
			_toggleBg.color = _lockBgColor;
			foreach (Image im in _starImageList) {
				im.color = _lockStarColor;
			}
		}
		_mapToggle.interactable = nowMapIndex >= _mapLevelIndex;
		// With map 2 and index 7, the label reads "2-7".
		_mapLevel.text = mapLevel +"-"+ _mapLevelIndex;
	}

	void OnToggleValueChanged(bool isOn)
	{
		if (isOn) {
			GameConst.GetInstance ().currentMapLevel = _mapLevelIndex;
		}
	}
}

/// <summary>
/// Serializable per-map settings editable in the Inspector; index is hidden there.
/// </summary>
[Serializable]
public class LevelMap
{

	public string MapName;
	public string SceneName;
	public int MapId=1;
	public int MapLevelCount=40;
	public int enemyStartCount=2;
	public int enemyMaxCount=8;
	public Texture2D MapIcon;
	public Toggle mapButton;
	[HideInInspector]
	public  int index;
}
