/*
 * Holds the shared tile size and box resource paths, and turns a linear grid index into a local
 * position with rows going downward.
 */
using UnityEngine;

public static class Config
{
    public static float width = 128f;

    public static float height = 128f;

    public static string lockBoxPath = "tile/box/lockBox";

    public static string normalBoxPath = "tile/box/Box";

    public static Vector3 getPosByIndex(int index, int row, int col)
    {
        // Row-major: with col 5, index 7 gives row 1, column 2, so the position is (256, -128, 0).
        int rowIndex = index / col;
        int colIndex = index % col;
        return new Vector3(colIndex * width, -rowIndex * height, 0f);
    }
}
