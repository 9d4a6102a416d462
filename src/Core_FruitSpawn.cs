/*
 * Creates fruits for the board from the level's color list. init copies the colors and marks spawn
 * cells. fillTableOnStart places predefined fruits, then gives each cell that takes a start fruit
 * a random color that would not complete a line of three or a 2x2 square with cells already
 * filled, and lets start creators replace that fruit. Spawn cells get falling fruits, and
 * serializeTable writes each fruit with its position as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Core_FruitSpawn
{
    private Algorithm algorithm;

    private ShuffleMatch3Core core;

    private List<int> fruit_colors_int;

    List<RandomFruitCreator> startFruitCreators = new List<RandomFruitCreator>();
    List<RandomFruitCreator> fallingFruitCreators = new List<RandomFruitCreator>();

    public int getColorsCount()
    {
        return fruit_colors_int.Count;
    }

    /// <summary>
    /// Adds only the first color from possible_colors that is not already in use, so at most one
    /// color per call. Nothing is added if all of them are present.
    /// </summary>
    public void addFruitColor(List<int> possible_colors)
    {
        foreach (var c in possible_colors)
        {
            if (!fruit_colors_int.Contains(c))
            {
                fruit_colors_int.Add(c);
                break;
            }
        }
    }

    public void addStartFruitCreator(RandomFruitCreator creator)
    {
        startFruitCreators.Add(creator);
    }

    public void addFallingFruitCreator(RandomFruitCreator creator)
    {
        fallingFruitCreators.Add(creator);
    }

    /// <summary>
    /// Creators are tried in list order, and the first non-null fruit wins. A null result means
    /// none applied, and callers fall back to a simple fruit.
    /// </summary>
    private Fruit createOtherFruit(List<RandomFruitCreator> list, Point p)
    {
        foreach (var chance in list)
        {
            Fruit result = chance(p);
            if (result != null)
                return result;
        }

        return null;
    }

    public Fruit createStandartColorFruit(int fruit_type, int line_direction = 0)
    {
        int color = URandom.getArrayRandomElement(fruit_colors_int);
        return new Fruit(algorithm.NextID, color, fruit_type, line_direction);
    }

    public Fruit createFallDownFruit(Cell cell, Point p)
    {
        if (!cell.fruitSpawn)
            return null;
        // In solver statistics mode the new fruit has color 0, type 0 and direction 0, and no
        // creators are consulted.
        if (core.solver.isSolverStatisticsMode)
            return new Fruit(algorithm.NextID, 0, 0, 0);
        Fruit special_fruit;
        special_fruit = createOtherFruit(fallingFruitCreators, p);
        if (special_fruit != null)
        {
            return special_fruit;
        }   
        return createStandartColorFruit(Fruit.Simple);
    }

    /// <summary>
    /// не возвращает цвет ячейки, которой не существует 
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private int getColor(int x, int y)
    {
        return Cell.getCellColor(algorithm.table.getCell2(x, y)); //не возвращает цвет ячейки, которой не существует 
    }

    public void fillTableOnStart()
    {
        placePredefinedFruits();

        Table table = algorithm.table;

        List<int> incompatible = new List<int>();
        List<int> possible = new List<int>();
        // x runs outer and y inner, so the cells at x-1, x-2 and y-1, y-2 are already filled when
        // this cell's color is chosen.
        for (int x = 0; x < table.width; x++)
        {
            for (int y = 0; y < table.height; y++)
            {
                Cell cell = table.getCell2(x, y);
                if (Cell.canPlaceStartFruit(cell))
                {
                    int right_2 = getColor(x - 1, y);
                    int right_3 = getColor(x - 2, y);
                    int top_2 = getColor(x, y - 1);
                    int top_3 = getColor(x, y - 2);
                    int right_top = getColor(x - 1, y - 1);


                    incompatible.Clear();

                    // Example: if top_2 and top_3 are both color 4, color 4 is excluded, since a
                    // third 4 would make a vertical line of three. The right_2/right_3 pair works
                    // the same way horizontally.
                    if (top_3 > 0 && top_3 == top_2)
                    {
                        incompatible.Add(top_3);
                    }

                    if (right_3 > 0 && right_3 == right_2)
                    {
                        incompatible.Add(right_3);
                    }

                    // Taking the color shared by these three neighbours would complete a 2x2
                    // square.
                    if (right_top > 0 && right_top == right_2 && right_top == top_2)
                    {
                        incompatible.Add(right_top);
                    }

                    possible.Clear();
                    foreach (var possible_color in fruit_colors_int)
                    {
                        if (!incompatible.Contains(possible_color))
                        {
                            possible.Add(possible_color);
                        }
                    }

                    int color = URandom.getArrayRandomElement(possible);
                    Fruit simple = new Fruit(algorithm.NextID, color, Fruit.Simple, 0);
                    // The simple fruit is already in the cell while the start creators run, and it
                    // stays there when none of them returns a fruit.
                    cell.fruit = simple;

                    Fruit random = createOtherFruit(startFruitCreators, new Point(x, y));
                    if (random == null)
                        random = simple;
                    cell.fruit = random;
                }
            }
        }
    }

    /// <summary>
    /// Runs before the random fill, so predefined fruits are in their cells when neighbour colors
    /// are read. Fruits go only where the cell allows it, and then every registered hook runs.
    /// </summary>
    public void placePredefinedFruits()
    {
        Table table = algorithm.table;
        foreach (var pair in core.extension_level_info.fruits)
        {
            Point point = pair.Key;
            Fruit fruit = pair.Value;

            Cell cell = table.getCell(point);

            if (Cell.canPlacePredefinedFruit(cell))
            {
                cell.fruit = fruit;
                fruit.setConditionalType();
            }
        }

        foreach (var hook in algorithm.hooksPredefinedFruitsAdded)
        {
            hook();
        }
    }

    private void initDefaultFruitSpawnPoints()
    {
        Table table = algorithm.table;
        int height = table.height;

        for (int col = 0; col < table.width; col++)
        {
            // Row index height lies past rows 0..height-1, which are filled at start. A column
            // gets a spawn cell there when the cell below it exists and is showable.
            Cell top_cell = table.getCell2(col, height);
            Cell below_cell = table.getCell2(col, height - 1);
            if(below_cell != null && below_cell.showable)
                top_cell.fruitSpawn = true;
        }
    }

    public void init(ShuffleMatch3Core core)
    {
        algorithm = core.algorithm;
        this.core = core;
        fruit_colors_int = new List<int>();

        // Colors are copied into a new list, so addFruitColor changes only this list.
        foreach (int f in core.extension_level_info.fruitColors)
        {
            fruit_colors_int.Add(f);
        }

        initDefaultFruitSpawnPoints();
    }

    public string serializeTable()
    {
        // The output is an array of [[x, y], fruit] records, one for each cell holding a fruit.
        JSONArray result = new JSONArray();
        algorithm.table.forEach((Cell cell, Point point) =>
        {
            if (cell != null && cell.fruit != null)
            {
                JSONArray record = new JSONArray();

                JSONArray xy = new JSONArray();
                xy.root.Add(point.x);
                xy.root.Add(point.y);

                JSONArray fruit = Fruit.serializeText(cell.fruit);
                record.root.Add(xy.root);
                record.root.Add(fruit.root);

                result.root.Add(record.root);
            }
        });

        return result.ToString();
    }

}
