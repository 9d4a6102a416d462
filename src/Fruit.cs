/*
 * Defines the integer ids for piece colours, types and line directions, and the piece value that
 * combines them. Each kind of id comes from its own static counter. Names read from level data are
 * turned into these ids through mappings held by FeatureManager, which are cached on first use. A
 * piece's colour counts only when its type is registered as a colour type. Types registered as
 * conditional mark a piece at construction, so registration has to happen before pieces are
 * created.
 */
using System;
using System.Collections.Generic;

public class FruitColor
{
    public const int Special = 0;
    public static int DefaultCount = 1;

    static int FreeId = 1;

    /// <summary>
    /// All default colours must be taken before any getId call. Both counters start at 1 and stay
    /// equal only while getDefaultId alone is used, which leaves DefaultCount one past the last
    /// default id.
    /// </summary>
    public static int getDefaultId()
    {
        if (DefaultCount == FreeId)
        {
            int res = DefaultCount;
            DefaultCount += 1;
            FreeId += 1;
            return res;
        }
        throw new Exception("The getDefaultId() is called after getId()");
    }

    public static int getId()
    {
        int res = FreeId;
        FreeId += 1;
        return res;
    }
}

public class FruitType
{
    public const int None = 0;
    public const int Normal = 1;

    /// <summary>
    /// Starts at 2 because None and Normal already use 0 and 1.
    /// </summary>
    static int FreeId = 2;

    public static int getId()
    {
        int res = FreeId;
        FreeId += 1;
        return res;
    }
}

public class FruitLineDirection
{
    public const int None = 0;

    static int FreeId = 1;

    public static int getId()
    {
        int res = FreeId;
        FreeId += 1;
        return res;
    }
}

[Serializable]
public class Fruit : IEquatable<Fruit>
{
    public int ID;
    public int delayedDetonation;
    public int color;
    public int type;
    public int lineDirection;
    public bool isConditionalFruit;
    public const int Simple = FruitType.Normal;

    Fruit()
    {
    }

    public Fruit(int id, int color, int type = 0, int lineDirection = 0)
    {
        ID = id;
        this.color = color;
        this.type = type;
        this.lineDirection = lineDirection;

        // Only ever sets the flag to true, using the types registered up to this moment.
        setConditionalType();
    }

    static List<int> colorFruitTypes = new List<int>();
    static List<int> typesOfConditionalFruits = new List<int>();
    static StringToInt _color_map = null;
    static StringToInt _fruit_type_map = null;
    static StringToInt _fruit_lineDirection_map = null;

    /// <summary>
    /// Registers a fruit type as conditional.
    /// </summary>
    public static void registerConditionalType(int fruit_type)
    {
        typesOfConditionalFruits.Add(fruit_type);
    }

    /// <summary>
    /// Register other types of fruits that have color.
    /// </summary>
    public static void registerColorFruitType(int fruit_type)
    {
        colorFruitTypes.Add(fruit_type);
    }

    public Fruit clone()
    {
        // The copy's delayedDetonation is left at zero.
        return new Fruit()
        {
            ID = ID,
            color = color,
            type = type,
            lineDirection = lineDirection,
            isConditionalFruit = isConditionalFruit
        };
    }

    public void setConditionalType()
    {
        if (typesOfConditionalFruits.Contains(type))
        {
            isConditionalFruit = true;
        }
    }

    public override int GetHashCode()
    {
        // Uses the same three fields that equals compares, so equal pieces always share a hash; ID
        // and the flags play no part.
        return color * 100000 + type * 1000 + lineDirection;
    }

    public override bool Equals(object obj)
    {
        return Fruit.equals(this, obj as Fruit);
    }

    public bool Equals(Fruit obj)
    {
        return Fruit.equals(this, obj);
    }

    public static bool equals(Fruit a, Fruit b)
    {
        if (a != null && b != null && a.color == b.color && a.type == b.type && a.lineDirection == b.lineDirection)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns -1 for null and for pieces without a colour, meaning a Special colour or an
    /// unregistered type.
    /// </summary>
    public static int getColor(Fruit fruit)
    {
        int res = -1;
        if (fruit != null && hasColor(fruit))
        {
            return fruit.color;
        }

        return res;
    }

    public static bool hasColor(Fruit fruit)
    {
        return fruit.color != FruitColor.Special && colorFruitTypes.Contains(fruit.type);
    }

    public static int colorFromString(string value)
    {
        if (_color_map == null)
        {
            _color_map = FeatureManager.Instance.colorMapping;
        }

        if (_color_map.hasValue(value))
        {
            return _color_map.getValue(value);
        }
        // Names missing from the mapping fall back to Special, just as unknown types fall back to
        // Normal and unknown directions to None.
        return FruitColor.Special;
    }

    public static int typeFromString(string value)
    {
        if (_fruit_type_map == null)
        {
            _fruit_type_map = FeatureManager.Instance.fruitTypeMapping;
        }

        if (_fruit_type_map.hasValue(value))
        {
            return _fruit_type_map.getValue(value);
        }
        return FruitType.Normal;
    }

    public static int lineDirectionFromString(string value)
    {
        if (_fruit_lineDirection_map == null)
        {
            _fruit_lineDirection_map = FeatureManager.Instance.fruitLineDirectionMapping;
        }
        if (_fruit_lineDirection_map.hasValue(value))
        {
            return _fruit_lineDirection_map.getValue(value);
        }
        return FruitLineDirection.None;
    }

    /// <summary>
    /// Serializes the fruit into text strings.
    /// </summary>
    public static JSONArray serializeText(Fruit f)
    {
        var list = new JSONArray();
        if (f.color == FruitColor.Special)
        {
            list.root.Add("Special");
        }
        else
        {
            list.root.Add(FeatureManager.Instance.colorMapping.invertValue(f.color));
        }

        // Type and direction are written only when they differ from Normal and None, so a plain
        // piece serializes to its colour name alone.
        if (f.type != FruitType.Normal)
        {
            list.root.Add(FeatureManager.Instance.fruitTypeMapping.invertValue(f.type));
        }

        if (f.lineDirection != FruitLineDirection.None)
        {
            list.root.Add(FeatureManager.Instance.fruitLineDirectionMapping.invertValue(f.lineDirection));
        }

        return list;
    }
}
