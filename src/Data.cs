/*
 * Plain data holders, each filled from a parsed JSONObject by its own SetData method. Most setters
 * read the top-level "id" and then pull values out of the nested "data" object with two-part key
 * lists, a section such as "A", "C", "SI" or "T" followed by a short field key. Some values are
 * packed into strings and split apart here: colon-separated ranges and messages, and
 * comma-separated rectangles, parsed with the invariant culture. Id-to-count maps arrive as lists
 * of one-key objects and become pairs of index-aligned lists. The enums give fixed numeric ids and
 * states names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Groups the nested data types and enums; the outer SetData does nothing with its argument.
/// </summary>
public class Data
{
    public void SetData(JSONObject renderData)
    {

    }

    /// <summary>
    /// Plain holder with no setter of its own; its lists stay null until something assigns them.
    /// </summary>
    public class GroupData
    {
        public string name;
        public List<string> subGroups;
        public List<ItemData> items;
    }

    public class ItemData
    {
        public int id;
        public string name;
        public string parentGroup;
        public JSONObject data;

        #region Setter Methods

        /// <summary>
        /// Keeps the whole object and takes the name from its top-level "name" key, not from a
        /// "data" section.
        /// </summary>
        public void SetData(JSONObject data)
        {
            this.data = data;
            this.name = data["name"].str;
        }

        #endregion
    }

    /// <summary>
    /// Rendering settings read from the "R" section of a scene item.
    /// </summary>
    public class RenderData
    {
        public string armaturePrefabName;

        #region Setter Methods

        /// <summary>
        /// A null section returns early, so armaturePrefabName keeps its previous value, which is
        /// null on a new instance.
        /// </summary>
        public void SetData(JSONObject renderData)
        {
            if (renderData == null)
            {
                return;
            }

            this.armaturePrefabName = renderData.GetString("apn");
        }

        #endregion
    }

    /// <summary>
    /// Stats for one scene item, read from these sections of its data: A for attack, AB for
    /// attack-building flags, W for walking, C for common values, SI for special items and R for
    /// rendering.
    /// </summary>
    public class SceneItemData
    {
        public int itemId;
        public JSONObject data;

        public string name;

        public int cost;
        public int returnAmount;

        public bool isWalkable;
        public bool isAttackBuilding;
        public bool runAndHit;
        public bool inTrenchAttack;
        public bool isAttackableByUnits;

        public float speed;
        public float attackRange;
        public float hitSpeed;
        public int healthPoints;
        public int hitPoints;
        public float hitTime;
        public float guardDistance;

        public string attackSound;
        public string attackFX;
        public string dropSound;

        public bool isProjectile;

        public float splashAttackRadius;
        public float splashAttackRadiusSpeed;

        /// <summary>
        /// Stays -1 when the item has no "atv" timings string, because SetData only assigns it
        /// inside that branch.
        /// </summary>
        public int attackCycles = -1;
        public float attackStartTimeMin;
        public float attackStartTimeMax;

        public float specialItemDuration;
        public float radius;

        public List<int> requiredItems;
        public List<int> numberOfItemsRequired;
        public RenderData renderData;

        #region Setter Methods

        /// <summary>
        /// The id comes from the outer object and every other value from its "data" child, so the
        /// two must be nested this way.
        /// </summary>
        public void SetData(JSONObject itemData)
        {
            this.itemId = (int)itemData["id"].n;
            this.data = itemData["data"];

            // Attack Data
            this.attackFX = this.data.GetString(new List<string>() { "A", "af" });
            this.attackRange = this.data.GetFloat(new List<string>() { "A", "ar" });
            this.attackSound = this.data.GetString(new List<string>() { "A", "as" });

            var attackTimings = this.data.GetString(new List<string>() { "A", "atv" });
            if (attackTimings != null)
            {
                // Timings come as "min:max:cycles", for example "0.2:0.8:3". A value with fewer
                // than three parts throws.
                this.attackStartTimeMin = float.Parse(attackTimings.Split(':')[0], CultureInfo.InvariantCulture);
                this.attackStartTimeMax = float.Parse(attackTimings.Split(':')[1], CultureInfo.InvariantCulture);
                // Unlike the two floats above it, the cycle count is parsed with the current
                // culture.
                this.attackCycles = int.Parse(attackTimings.Split(':')[2]);
            }

            this.hitPoints = this.data.GetInt(new List<string>() { "A", "hp" });
            this.hitSpeed = this.data.GetFloat(new List<string>() { "A", "hs" });
            this.hitTime = this.data.GetFloat(new List<string>() { "A", "ht" });

            this.isAttackBuilding = this.data.GetBool(new List<string>() { "AB", "iab" });
            // This is the only flag here that passes true as an extra argument, where the other
            // GetBool calls pass nothing.
            this.isAttackableByUnits = this.data.GetBool(new List<string>() { "AB", "iabu" }, true);
            this.inTrenchAttack = this.data.GetBool(new List<string>() { "A", "ita" });
            this.runAndHit = this.data.GetBool(new List<string>() { "A", "rh" });

            this.splashAttackRadius = this.data.GetFloat(new List<string>() { "A", "sar" });
            this.splashAttackRadiusSpeed = this.data.GetFloat(new List<string>() { "A", "sars" });

            //Special Item Data
            this.isWalkable = this.data.GetBool(new List<string>() { "W", "iw" });
            this.speed = this.data.GetFloat(new List<string>() { "W", "s" });

            //Common Data
            this.name = this.data.GetString(new List<string>() { "C", "n" }, string.Empty).Replace('%', ' ');
            this.cost = this.data.GetInt(new List<string>() { "C", "c" });
            this.returnAmount = this.data.GetInt(new List<string>() { "C", "ra" });
            this.healthPoints = this.data.GetInt(new List<string>() { "C", "h" });
            this.guardDistance = this.data.GetFloat(new List<string>() { "C", "gd" });
            this.isProjectile = this.data.GetBool(new List<string>() { "C", "ip" });
            this.dropSound = this.data.GetString(new List<string>() { "C", "ds" });


            //SI : Special Item Data
            this.specialItemDuration = this.data.GetFloat(new List<string>() { "SI", "d" });
            this.radius = this.data.GetFloat(new List<string>() { "SI", "r" });

            // Both lists are built anew on each call, so calling SetData again replaces the old
            // entries instead of adding to them.
            this.requiredItems = new List<int>();
            this.numberOfItemsRequired = new List<int>();
            var requiredItemsData = this.data.GetObject(new List<string>() { "SI", "ri" });
            if (requiredItemsData != null)
            {
                // Each entry is an object whose first key is an item id written as text and whose
                // value is a count. For example {"56": 3} adds 56 to requiredItems and 3 at the
                // same index of numberOfItemsRequired. A key that is not an integer makes
                // int.Parse throw.
                foreach (var d in requiredItemsData.list)
                {
                    var itemId = int.Parse(d.keys[0]);
                    var number = (int)d[d.keys[0]].n;

                    this.requiredItems.Add(itemId);
                    this.numberOfItemsRequired.Add(number);
                }
            }

            //Render Data
            this.renderData = new RenderData();
            this.renderData.SetData(this.data["R"]);
        }

        #endregion
    }

    /// <summary>
    /// Wave timing, unit limits, trench setup and intro text for one level.
    /// </summary>
    public class LevelItemData
    {
        public int itemId;
        public JSONObject data;

        public string name;

        /// <summary>
        /// Each min/max pair comes from one "min:max" string in section C.
        /// </summary>
        public float waveRepeatationTimeMin;
        public float waveRepeatationTimeMax;
        public float waitTimeMin;
        public float waitTimeMax;

        public int maximumUnitsCountOnLevel;
        public int unitsCountPerWave;

        public List<int> attackUnits;
        public List<int> attackUnitsLimits;

        public string[] introMessages;
        public string prefabName;

        public List<TrenchUnitsData> trenchUnitsDataList;

        #region Setter Methods

        public void SetData(JSONObject itemData)
        {
            this.itemId = (int)itemData["id"].n;
            this.data = itemData["data"];

            // For example "10:20" sets a minimum of 10 and a maximum of 20. An empty or missing
            // value leaves both at 0, and a value without a colon throws on index 1.
            string s = this.data.GetString(new List<string>() { "C", "wrt" }, string.Empty);
            if (!string.IsNullOrEmpty(s))
            {
                this.waveRepeatationTimeMin = float.Parse(s.Split(':')[0], CultureInfo.InvariantCulture);
                this.waveRepeatationTimeMax = float.Parse(s.Split(':')[1], CultureInfo.InvariantCulture);
            }

            s = this.data.GetString(new List<string>() { "C", "wt" }, string.Empty);
            if (!string.IsNullOrEmpty(s))
            {
                this.waitTimeMin = float.Parse(s.Split(':')[0], CultureInfo.InvariantCulture);
                this.waitTimeMax = float.Parse(s.Split(':')[1], CultureInfo.InvariantCulture);
            }

            // Gets string.Empty as its fallback argument, so a level without "pn" does not get a
            // null from this call.
            this.prefabName = this.data.GetString(new List<string>() { "C", "pn" }, string.Empty);
            this.maximumUnitsCountOnLevel = this.data.GetInt(new List<string>() { "C", "mxucl" });
            this.unitsCountPerWave = this.data.GetInt(new List<string>() { "C", "ucpw" });

            this.attackUnits = new List<int>();
            this.attackUnitsLimits = new List<int>();
            // Same one-key-object layout as the required items of a scene item: attackUnits[i]
            // holds the unit id and attackUnitsLimits[i] its limit.
            var attackUnitsData = this.data.GetObject(new List<string>() { "C", "au" });
            if (attackUnitsData != null)
            {
                foreach (var d in attackUnitsData.list)
                {
                    var itemId = int.Parse(d.keys[0]);
                    var number = (int)d[d.keys[0]].n;

                    this.attackUnits.Add(itemId);
                    this.attackUnitsLimits.Add(number);
                }
            }

            // The list always gets five entries, one per trench index 0 to 4, read from keys
            // "t0u"/"t0sc" through "t4u"/"t4sc". A trench with neither a units object nor a
            // positive stationary count is stored as null, so readers must check each entry for
            // null.
            this.trenchUnitsDataList = new List<TrenchUnitsData>();
            for (int i = 0; i < 5; i++)
            {
                var trenchUnits = this.data.GetObject(new List<string>() { "T", "t" + i + "u" });

                var stationaryCount = this.data.GetInt(new List<string>() { "T", "t" + i + "sc" });

                TrenchUnitsData trenchData = null;
                if (trenchUnits != null || stationaryCount > 0)
                {
                    trenchData = new TrenchUnitsData();
                    trenchData.SetData(stationaryCount, trenchUnits);
                }

                trenchUnitsDataList.Add(trenchData);
            }

            // '%' is turned into spaces before splitting on ':', so "Hold%on:Go" gives the two
            // messages "Hold on" and "Go". Without the key, introMessages stays null.
            var intro = this.data.GetString(new List<string>() { "C", "im" });
            if (intro != null)
            {
                intro = intro.Replace('%', ' ');
                this.introMessages = intro.Split(':');
            }
        }

        #endregion

        /// <summary>
        /// Units placed in one trench: the stationary count plus parallel lists of unit ids and
        /// their counts.
        /// </summary>
        public class TrenchUnitsData
        {
            public int stationaryCount;
            public List<int> units;
            public List<int> counts;

            #region Setter Methods

            public void SetData(int stationaryCount, JSONObject data)
            {
                this.stationaryCount = stationaryCount;
                // With no units object, only stationaryCount is set and units and counts stay
                // null. This happens when a trench has a positive stationary count but no "tNu"
                // entry.
                if (data == null) { return; }

                units = new List<int>();
                counts = new List<int>();
                foreach (var d in data.list)
                {
                    var itemId = int.Parse(d.keys[0]);
                    var number = (int)d[d.keys[0]].n;

                    units.Add(itemId);
                    counts.Add(number);
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// Name, description, cost, duration and unlock level of one booster pack, all read from
    /// section C.
    /// </summary>
    public class BoosterPackItemData
    {
        public int itemId;
        public JSONObject data;

        public string name;
        public string description;
        public int cost;
        public float duration;
        public int unlockLevel;

        public void SetData(JSONObject itemData)
        {
            this.itemId = (int)itemData["id"].n;
            this.data = itemData["data"];

            this.name = this.data.GetString(new List<string>() { "C", "n" }, string.Empty).Replace('%', ' ');
            this.description = this.data.GetString(new List<string>() { "C", "dsc" }, string.Empty).Replace('%', ' ');
            this.cost = this.data.GetInt(new List<string>() { "C", "c" });
            this.duration = this.data.GetFloat(new List<string>() { "C", "d" });
            // 99999 is passed as the extra argument, where most GetInt calls here pass none.
            this.unlockLevel = this.data.GetInt(new List<string>() { "C", "ul" }, 99999);
        }
    }

    /// <summary>
    /// One tutorial step: its text, target level, sprite, panel, target object, screen offset and
    /// event name.
    /// </summary>
    public class TutorialItemData
    {
        public int itemId;
        public JSONObject data;

        public string name;
        public string description;
        public int targetLevel;
        public string spriteName;
        public string panelType;
        public string targetObject;
        public Vector2 offset;
        public string eventName;

        public void SetData(JSONObject itemData)
        {
            this.itemId = (int)itemData["id"].n;
            this.data = itemData["data"];
            // Unlike the other item types, the name comes from the outer object rather than from
            // section C.
            this.name = itemData["name"].str;

            this.description = this.data.GetString(new List<string>() { "C", "dsc" }, string.Empty).Replace('%', ' ');
            this.targetLevel = this.data.GetInt(new List<string>() { "C", "tl" });
            this.spriteName = this.data.GetString(new List<string>() { "C", "spn" }, string.Empty);
            this.panelType = this.data.GetString(new List<string>() { "C", "pt" }, string.Empty);
            this.targetObject = this.data.GetString(new List<string>() { "C", "to" }, string.Empty);

            // The offset is stored as "x:y", so "12.5:-4" becomes Vector2(12.5, -4). Without the
            // key, offset stays at its default of zero.
            var offsetData = this.data.GetString(new List<string>() { "C", "o" });
            if (offsetData != null)
            {
                var offsetValues = offsetData.Split(':');
                this.offset = new Vector2(float.Parse(offsetValues[0], CultureInfo.InvariantCulture), float.Parse(offsetValues[1], CultureInfo.InvariantCulture));
            }

            this.eventName = this.data.GetString(new List<string>() { "C", "evtn" }, string.Empty);
        }
    }

    /// <summary>
    /// Where a sprite sits in its atlas and how its animation frames are laid out. It is read from
    /// flat keys, with no section paths.
    /// </summary>
    public class SpriteItemData
    {
        public int id;
        public string name;
        public string atlasName;
        public int parentGroup;
        public Rect rect;
        public int textureWidth;
        public int textureHeight;
        public int numberOfRows;
        public int numberOfColumns;
        public int framesCount;
        public float fps;
        public int gridSize;
        public float offsetX;
        public float offsetY;
        public float scale = 0;

        #region Setter Methods

        public void SetData(JSONObject data)
        {
            // The id is read through .f, while the other numbers in this method use .n.
            this.id = (int)data["id"].f;
            this.name = data["name"].str;
            this.parentGroup = (int)data["group"].n;
            this.atlasName = data["atlas"].str;

            // The rectangle is stored as "x,y,width,height", for example "0,0,128,64", and each
            // part is parsed with the invariant culture.
            var rectData = data["rect"].str.Split(',');
            this.rect = new Rect();
            this.rect.x = float.Parse(rectData[0], CultureInfo.InvariantCulture);
            this.rect.y = float.Parse(rectData[1], CultureInfo.InvariantCulture);
            this.rect.width = float.Parse(rectData[2], CultureInfo.InvariantCulture);
            this.rect.height = float.Parse(rectData[3], CultureInfo.InvariantCulture);

            this.textureWidth = (int)data["texture_width"].n;
            this.textureHeight = (int)data["texture_height"].n;
            this.numberOfRows = (int)data["rows"].n;
            this.framesCount = (int)data["frames"].n;
            this.fps = data["fps"].n;
            this.gridSize = (int)data["grid_size"].n;

            this.offsetX = data["offset_x"].n;
            this.offsetY = data["offset_y"].n;

            this.scale = data["scale"].n;

            // The column count is derived from the frame count and the row count, rounding up so
            // that a partly filled last column still counts. For example, 10 frames in 3 rows
            // gives ceil(3.33), which is 4 columns.
            this.numberOfColumns = Mathf.CeilToInt((float)this.framesCount / this.numberOfRows);
        }

        #endregion
    }

    public class UserData
    {
        public string userId;
        public string xAuth;
    }

    /// <summary>
    /// Each name is tied to a fixed numeric id. The same holds for the scene item and tutorial ids
    /// below.
    /// </summary>
    public enum BoosterPackItemIDs
    {
        SHIELD = 107,
        PRODUCTION_2X = 106,
        ATTACK_2X = 108
    }

    public enum Direction
    {
        RIGHT,
        LEFT,
    }

    public enum SceneItemIDs
    {
        SOLDIER = 56,
        OFFICER = 57,
        GAS = 66,
        MASK = 68,
        ARTILLERY_CONTROLLER = 74,
        BUNKER = 75,
        USER_ARTILLERY = 76,
        ARTILLERY = 73,
        FLAMETHROWER = 60,
        SNIPER = 58,
        MACHINEGUNGUY = 59
    }

    /// <summary>
    /// The values are fixed at 0 to 3, so a stored or compared number keeps its meaning.
    /// </summary>
    public enum State
    {
        IDLE = 0,
        WALK = 1,
        ATTACK = 2,
        DESTROYED = 3
    }

    public enum TutorialIDs
    {
        TUTORIAL_SOLDIERS = 112,
        TUTORIAL_ARTILLERY = 117,
        TUTORIAL_SWIPE = 118
    }
}
