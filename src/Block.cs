using System.Collections.Generic;

/// <summary>
/// The endless map: a list of columns, each a list of units by row (row 0 at the bottom).
/// </summary>
public static class Block
{
    public static List<List<Unit>> map = new List<List<Unit>>();

    public static void Clear()
    {
        map.Clear();
    }

    /// <summary>
    /// Appends one column per first index of cells[column, row].
    /// </summary>
    public static void AddUnits(string[,] cells)
    {
        for (int x = 0; x < cells.GetLength(0); x++)
        {
            List<Unit> column = new List<Unit>();
            for (int y = 0; y < cells.GetLength(1); y++)
            {
                column.Add(new Unit(cells[x, y]));
            }
            map.Add(column);
        }
    }

    public static List<Unit> getColumn(int i)
    {
        return map[i];
    }
}
