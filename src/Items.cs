/*
 * Loads the app config JSON, flattens its group tree into item records, then builds typed scene,
 * level, booster pack and tutorial lists from named groups. LoadConfigs resets every list, then a
 * coroutine on Main reads the config. Only if a config was parsed does it populate the lists and
 * call the callback. The flat item list and group map come first because every later pass reads
 * them. The Get methods search these lists linearly and return the first match or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads config and populates Item Data to be used later for populating the game.
/// </summary>
public class Items
{
	public static Items instance;
	private JSONObject _config;
	/// <summary>
	/// Maps each group name to the names of its direct subgroups, filled in during the tree walk.
	/// </summary>
	private Dictionary<string, List<string>> _groupsDictionary;
	/// <summary>
	/// Flat list of the items from every group, each tagged with the group that directly contains
	/// it.
	/// </summary>
	private List<Data.ItemData> _items;
    private List<Data.SceneItemData> _sceneItems;
	private List<Data.LevelItemData> _levelItems;
	private List<Data.BoosterPackItemData> _boosterPackItems;
	private List<Data.TutorialItemData> _tutorialItems;

	public Items()
	{
		instance = this;
	}

	public void Init()
	{
		_groupsDictionary = new Dictionary<string, List<string>>();
		_items = new List<Data.ItemData>();
        _sceneItems = new List<Data.SceneItemData>();
		_levelItems = new List<Data.LevelItemData>();
		_boosterPackItems = new List<Data.BoosterPackItemData>();
		_tutorialItems = new List<Data.TutorialItemData>();
	}

	public void LoadConfigs(Action callback)
	{
		// Discards the results of any earlier load, so a reload replaces the lists instead of
		// appending to them.
		Init();

		Main.instance.StartCoroutine(_LoadConfigs(callback));
	}

	private IEnumerator _LoadConfigs(Action callback)
	{
		//Load locally in the editor for easier balancing
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, "appconfig.txt");
		// In the macOS editor the file is read directly; if it doesn't exist, _config stays null.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			if (System.IO.File.Exists(path))
			{
				//Load locally for rapid prototyping
				string configText = System.IO.File.ReadAllText(path);
				_config = new JSONObject(configText);
			}
		}
		else
		{
			// Android's path is already a URL; elsewhere it is a plain file path, which WWW refuses.
			WWW data = new WWW(path.Contains("://") ? path : "file://" + path);
			yield return data;

			// After a load error no config is set, and the callback below never runs.
			if (string.IsNullOrEmpty(data.error))
			{
				_config = new JSONObject(data.text);
			}
		}

		if (_config != null)
		{
			PopulateAllItems();
            PopulateAllSceneItems();
			PopulateAllLevelItems();
			PopulateAllBoosterPackItems();
			PopulateAllTutorialItems();

			callback();
		}
	}

	public void PopulateAllItems()
	{
		// The first element of "groups" holds the group objects by name, and the walk starts at
		// "ROOT".
		JSONObject groups = _config["groups"].list[0];

		_TraverseReccursivelyThroughGroupForPopulateItems(groups, "ROOT");
	}

	private void _TraverseReccursivelyThroughGroupForPopulateItems(JSONObject groups, string parentGroup)
	{
		// A group name absent from this object adds no items and gets no entry in
		// _groupsDictionary.
		if (!groups.keys.Contains(parentGroup))
		{
			return;
		}

		List<string> localGroups;
		if (_groupsDictionary.ContainsKey(parentGroup))
		{
			localGroups = _groupsDictionary[parentGroup];
		}
		else
		{
			localGroups = new List<string>();
			_groupsDictionary.Add(parentGroup, localGroups);
		}


		JSONObject group = groups[parentGroup];
		List<JSONObject> subgroups = group["subgroups"].list;
		List<JSONObject> items = group["items"].list;

		for (int i = 0; i < items.Count; i++)
		{
			JSONObject item = items[i];

			Data.ItemData itemData = new Data.ItemData();
			itemData.id = (int)item["id"].n;
			itemData.parentGroup = parentGroup;
			itemData.SetData(item);

			_items.Add(itemData);
		}
		for (int i = 0; i < subgroups.Count; i++)
		{
			JSONObject subgroup = subgroups[i];
			// Each subgroup entry is an object keyed by its own name, and that object becomes the
			// lookup table for the next level down.
			string groupKey = subgroup.keys[0];

			localGroups.Add(groupKey);

			_TraverseReccursivelyThroughGroupForPopulateItems(subgroup, groupKey);
		}
	}

	public List<Data.ItemData> GetItemsByGroup(string groupName)
	{
		// Only items whose direct parent is the group are returned; items in its subgroups are
		// not.
		List<Data.ItemData> selectedItems = new List<Data.ItemData>();
		for (int i = 0; i < _items.Count; i++)
		{
			Data.ItemData itemData = _items[i];
			if (itemData.parentGroup == groupName)
			{
				selectedItems.Add(itemData);
			}
		}
		return selectedItems;
	}

    public void PopulateAllSceneItems()
    {
        // Walks SCENE_ITEMS and all its descendant groups, building one SceneItemData per item.
        _TraverseReccursivelyThroughGroupForPopulateSceneItems("SCENE_ITEMS");
    }

    private void _TraverseReccursivelyThroughGroupForPopulateSceneItems(string parentGroup)
    {
        List<Data.ItemData> items = GetItemsByGroup(parentGroup);
        foreach (Data.ItemData item in items)
        {
            Data.SceneItemData sceneItemData = new Data.SceneItemData();
            sceneItemData.SetData(item.data);
            _sceneItems.Add(sceneItemData);
        }
        // The indexer throws KeyNotFoundException if PopulateAllItems never visited the group, so
        // each top-level group named by these passes must exist in the config.
        List<string> groups = _groupsDictionary[parentGroup];
        foreach (string group in groups)
        {
            _TraverseReccursivelyThroughGroupForPopulateSceneItems(group);
        }
    }

    public Data.SceneItemData GetSceneItemById(int itemId)
    {
        for (int i = 0; i < _sceneItems.Count; i++)
        {
            Data.SceneItemData sceneItem = _sceneItems[i];
            if (sceneItem.itemId == itemId)
            {
                return sceneItem;
            }
        }
        return null;
    }

	public Data.ItemData GetItemByName(string groupName, string itemName)
	{
		List<Data.ItemData> items = GetItemsByGroup(groupName);
		foreach (Data.ItemData item in items)
		{
			if (item.name == itemName)
			{
				return item;
			}
		}
		return null;
	}

	public void PopulateAllLevelItems()
	{
		_TraverseReccursivelyThroughGroupForPopulateLevelItems("LEVELS");
	}

	private void _TraverseReccursivelyThroughGroupForPopulateLevelItems(string parentGroup)
	{
		List<Data.ItemData> items = GetItemsByGroup(parentGroup);
		foreach (Data.ItemData item in items)
		{
			Data.LevelItemData levelItemData = new Data.LevelItemData();
			levelItemData.name = item.name;
			levelItemData.SetData(item.data);
			_levelItems.Add(levelItemData);
		}
		List<string> groups = _groupsDictionary[parentGroup];
		foreach (string group in groups)
		{
			_TraverseReccursivelyThroughGroupForPopulateLevelItems(group);
		}
	}

	public Data.LevelItemData GetLevelItem(int level)
	{
		// Level 3 looks for the item named "LEVEL_3".
		string name = "LEVEL_" + level;
		foreach (Data.LevelItemData item in _levelItems)
		{
			if (item.name == name)
			{
				return item;
			}
		}
		return null;
	}

	public List<Data.LevelItemData> GetLevelItems()
	{
		// Returns the live list, so changes made by callers affect later lookups.
		return _levelItems;
	}

	public void PopulateAllBoosterPackItems()
	{
		_TraverseReccursivelyThroughGroupForPopulateBoosterPackItems("BOOSTER_PACKS");
	}

	private void _TraverseReccursivelyThroughGroupForPopulateBoosterPackItems(string parentGroup)
	{
		List<Data.ItemData> items = GetItemsByGroup(parentGroup);
		foreach (Data.ItemData item in items)
		{
			Data.BoosterPackItemData boosterPackItemData = new Data.BoosterPackItemData();
			boosterPackItemData.SetData(item.data);
			_boosterPackItems.Add(boosterPackItemData);
		}
		List<string> groups = _groupsDictionary[parentGroup];
		foreach (string group in groups)
		{
			_TraverseReccursivelyThroughGroupForPopulateBoosterPackItems(group);
		}
	}

	public Data.BoosterPackItemData GetBoosterPackItem(int itemId)
	{
		foreach (Data.BoosterPackItemData item in _boosterPackItems)
		{
			if (item.itemId == itemId)
			{
				return item;
			}
		}
		return null;
	}

	public void PopulateAllTutorialItems()
	{
		_TraverseReccursivelyThroughGroupForPopulateTutorialItems("TUTORIALS");
	}

	private void _TraverseReccursivelyThroughGroupForPopulateTutorialItems(string parentGroup)
	{
		List<Data.ItemData> items = GetItemsByGroup(parentGroup);
		foreach (Data.ItemData item in items)
		{
			Data.TutorialItemData tutorialItemData = new Data.TutorialItemData();
			tutorialItemData.SetData(item.data);
			_tutorialItems.Add(tutorialItemData);
		}
		List<string> groups = _groupsDictionary[parentGroup];
		foreach (string group in groups)
		{
			_TraverseReccursivelyThroughGroupForPopulateTutorialItems(group);
		}
	}

	public Data.TutorialItemData GetTutorialItem(int itemId)
	{
		foreach (Data.TutorialItemData item in _tutorialItems)
		{
			if (item.itemId == itemId)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a new list of the tutorials whose targetLevel matches, which is empty if there are
	/// none.
	/// </summary>
	public List<Data.TutorialItemData> GetTutorialItems(int level)
	{
		List<Data.TutorialItemData> selectedItems = new List<Data.TutorialItemData>();
		foreach (Data.TutorialItemData item in _tutorialItems)
		{
			if (item.targetLevel == level)
			{
				selectedItems.Add(item);
			}
		}
		return selectedItems;
	}
}
