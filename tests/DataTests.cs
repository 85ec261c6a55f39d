/*
 * Checks the game's config data in two ways. One test builds the scene and queries Items.instance
 * for groups, named items, scene items, booster packs, levels and tutorials. The other feeds
 * hand-written JSON to each item-data type's SetData and to JSONObject's path getters, to pin down
 * their parsing and defaults. Json swaps single quotes for double quotes so the JSON literals can
 * sit inside C# strings, and Path packs keys into the list that the getters take.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	static JSONObject Json(string text)
	{
		return new JSONObject(text.Replace('\'', '"'));
	}

	static List<string> Path(params string[] keys)
	{
		return keys.ToList();
	}

	[Fact]
	public void ItemsTraverseTheConfigGroupsAndFindItemsLevelsAndTutorials()
	{
		// The test waits 0.1 s of game time after building the scene before it reads
		// Items.instance.
		Scene.Build();
		Program.Wait(0.1f);
		Items items = Items.instance;
		// ROOT holds groups and no items of its own, so it yields an empty list, while SCENE_ITEMS
		// yields its items in id order.
		Assert.Empty(items.GetItemsByGroup("ROOT"));
		Assert.Equal(new[] { 56, 57, 58, 59, 60, 66, 68, 73, 74, 75, 76 }, items.GetItemsByGroup("SCENE_ITEMS").Select(i => i.id));
		Assert.Equal(8, items.GetItemByName("GAME_CONFIGS", "SPLASH_SCREEN_WINDOW_WAIT_TIME").id);
		// A name is looked up only inside the group given, so a config name asked for under
		// SCENE_ITEMS gives null.
		Assert.Null(items.GetItemByName("SCENE_ITEMS", "SPLASH_SCREEN_WINDOW_WAIT_TIME"));
		Assert.Equal("Machine Gunner", items.GetSceneItemById(59).name);
		Assert.Equal(new[] { 57 }, items.GetSceneItemById(76).requiredItems);
		Assert.Equal(2, items.GetBoosterPackItem(108).unlockLevel);
		Assert.Equal(103, items.GetLevelItem(3).itemId);
		Assert.Null(items.GetLevelItem(4));
		// Level 2 has five trench slots and fills only the last three, so the projection uses ?.
		// to read the empty slots as null.
		Assert.Equal(new int?[] { null, null, 1, 1, 2 }, items.GetLevelItem(2).trenchUnitsDataList.Select(t => t?.stationaryCount));
		Assert.Equal(new[] { 117 }, items.GetTutorialItems(2).Select(t => t.itemId));
		Assert.Empty(items.GetTutorialItems(4));
	}

	[Fact]
	public void DataParsesTimingsRequirementsTrenchesUnlockLevelOffsetAndTheGettersDefaults()
	{
		var item = new Data.SceneItemData();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// SetData runs under a culture whose decimal separator is a comma. The expected 0.5 and
		// 1.5 therefore show that the colon-separated timings are parsed without regard to
		// culture. The finally block puts the culture back even if parsing throws.
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try { item.SetData(Json("{'id':9,'data':{'A':{'atv':'0.5:1.5:4'},'SI':{'ri':[{'57':2},{'56':3}]}}}")); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal((0.5f, 1.5f, 4), (item.attackStartTimeMin, item.attackStartTimeMax, item.attackCycles));
		// Each {id:count} entry in 'ri' is split in order into requiredItems (57, 56) and
		// numberOfItemsRequired (2, 3).
		Assert.Equal(new[] { 57, 56 }, item.requiredItems);
		Assert.Equal(new[] { 2, 3 }, item.numberOfItemsRequired);
		Assert.True(item.isAttackableByUnits);
		item = new Data.SceneItemData();
		// Without 'atv', attackCycles stays at -1, requiredItems stays empty rather than null, and
		// '%' in a name is read as a space.
		item.SetData(Json("{'id':9,'data':{'C':{'n':'A%b'}}}"));
		Assert.Equal((-1, "A b"), (item.attackCycles, item.name));
		Assert.Empty(item.requiredItems);

		var level = new Data.LevelItemData();
		// 't0sc' sets trench 0's stationary count, and 't2u' lists trench 2's units as id-count
		// pairs. The list always has five entries, and a trench that no key names stays null.
		level.SetData(Json("{'id':5,'data':{'T':{'t0sc':2,'t2u':[{'56':1},{'60':4}]}}}"));
		List<Data.LevelItemData.TrenchUnitsData> trenches = level.trenchUnitsDataList;
		Assert.Equal(5, trenches.Count);
		Assert.Equal(2, trenches[0].stationaryCount);
		Assert.Null(trenches[0].units);
		Assert.Equal(0, trenches[2].stationaryCount);
		Assert.Equal(new[] { 56, 60 }, trenches[2].units);
		Assert.Equal(new[] { 1, 4 }, trenches[2].counts);
		Assert.True(trenches[1] == null && trenches[3] == null && trenches[4] == null);

		var pack = new Data.BoosterPackItemData();
		pack.SetData(Json("{'id':106,'data':{'C':{'n':'Fast%Pack','d':12}}}"));
		// A pack with no unlock level gets 99999, and the integer 'd' becomes a float duration of
		// 12.
		Assert.Equal((99999, "Fast Pack", 12f), (pack.unlockLevel, pack.name, pack.duration));

		var tutorial = new Data.TutorialItemData();
		tutorial.SetData(Json("{'id':112,'name':'T','data':{'C':{'tl':4,'o':'1.5:-20'}}}"));
		// The 'o' string "1.5:-20" is split on the colon into the x and y of a Vector2.
		Assert.Equal((4, new Vector2(1.5f, -20)), (tutorial.targetLevel, tutorial.offset));

		JSONObject data = Json("{'C':{'v':2.9,'b':1,'s':'x'}}");
		// GetInt truncates 2.9 to 2. It returns the default for a missing key and also for a
		// missing parent object ('X'): 7 when a default is given, 0 when none is.
		Assert.Equal((2, 7, 0), (data.GetInt(Path("C", "v")), data.GetInt(Path("C", "w"), 7), data.GetInt(Path("X", "v"))));
		Assert.Equal((2.9f, 1.5f), (data.GetFloat(Path("C", "v")), data.GetFloat(Path("C", "w"), 1.5f)));
		// A stored 1 reads as true, and a missing key gives false unless true is passed as the
		// default.
		Assert.Equal((true, false, true), (data.GetBool(Path("C", "b")), data.GetBool(Path("C", "w")), data.GetBool(Path("C", "w"), true)));
		// A missing string key gives null unless a default is given; the single-key overload takes
		// a default too.
		Assert.Equal(("x", null, "d"), (data.GetString(Path("C", "s")), data.GetString(Path("C", "w")), data.GetString("w", "d")));
		Assert.Same(data["C"], data.GetObject(Path("C")));
		Assert.Null(data.GetObject(Path("C", "w")));
		// An empty path returns the object itself, and a path through a non-object value gives
		// null.
		Assert.Same(data, data.GetObject(Path()));
	}
}
