/*
 * Builds a square level from a grid of cells. Start seeds Unity's random generator with 1 so every
 * run gives the same layout, then fills a cellCount by cellCount grid with cells of type 0 or 1.
 * It places a prefabGround tile on each non-zero cell and then asks GenerateBorderMesh for the
 * walls. The grid's z index maps to world X and its x index to world Z in both the tile placement
 * and the wall mesh, so walls sit on tile edges. The finished mesh goes to both the MeshFilter and
 * the MeshCollider of this GameObject, so it is drawn and collided with alike.
 */
using System.Collections.Generic;
using UnityEngine;

public class CLevelMeshGenerator : MonoBehaviour
{
    /// <summary>
    /// Sets both grid dimensions, so 10 gives 100 cells; 0 leaves no tiles and an empty mesh.
    /// </summary>
    public int cellCount = 10;
    public GameObject prefabGround;
    public float cellSize;
    /// <summary>
    /// Length cut from a wall end next to a solid diagonal neighbour, and also how far the slanted
    /// corner face reaches. When both ends of one wall are trimmed and it exceeds half of cellSize,
    /// the two ends pass each other.
    /// </summary>
    public float cellSizeGap;
    public float cellHeight;

    // Start is called before the first frame update
    void Start()
    {
        Random.seed = 1;
        List<List<MapCell>> cellMap = new List<List<MapCell>>();
        for (int z = 0; z < cellCount; z++)
        {
            List<MapCell> cellListZ = new List<MapCell>();
            for (int x = 0; x < cellCount; x++)
            {
                // The int overload of Random.Range excludes its max, so each cell gets type 0 or
                // 1.
                MapCell cell = new MapCell(Random.Range(0,2));

                cellListZ.Add(cell);
            }
            cellMap.Add(cellListZ);
        }
        for (int z = 0; z < cellCount; z++)
        {
            for (int x = 0; x < cellCount; x++)
            {
                // Type 0 cells get no ground tile; every other type gets one.
                if(cellMap[z][x].cellType == 0)
                {
                    continue;
                }
                GameObject terrain = Instantiate(prefabGround);
                // z steps along world X and x along world Z, centring each cell on this point;
                // GenerateBorderMesh uses the same mapping.
                terrain.transform.position = new Vector3(z * cellSize, 0, x * cellSize);
            }
        }

        var mesh = GenerateBorderMesh(cellMap);
        GetComponent<MeshFilter>().mesh = mesh;
        // Needs a MeshFilter and a MeshCollider on this GameObject, and both receive the same Mesh
        // instance.
        GetComponent<MeshCollider>().sharedMesh = mesh;
    }

    /// <summary>
    /// Visits the four sides of each solid cell in the order -z, -x, +z, +x. On each side whose
    /// neighbour is type 0 or lies outside the grid, it emits a vertical quad of height cellHeight;
    /// type 0 cells never get walls. Each quad has its own four vertices, and only the -z and +z
    /// sides add slanted corner faces.
    /// </summary>
    public Mesh GenerateBorderMesh(List<List<MapCell>> cellMap)
    {
        var tempmesh = new Mesh();

        ///////// Generate borders shape

        List<Vector3> vert = new List<Vector3>();
        List<int> tris = new List<int>();

        // Mirrors vert.Count, because triangle indices are written relative to the current wall's
        // first vertex; any vertex added without being counted here makes later walls index the
        // wrong vertices.
        int vertCount = 0;
        // Vertices added by the antiDiagonalGap chamfer, so the mainDiagonalGap chamfer indices skip past them.
        int chamferOffset = 0;
        float mainDiagonalGap;
        float antiDiagonalGap;

        for (int z = 0; z < cellCount; z++)
        {
            for (int x = 0; x < cellCount; x++)
            {
                // mainDiagonalGap and antiDiagonalGap trim a wall's two ends by cellSizeGap where the diagonal
                // neighbour is solid; the trimmed end then gets a slanted face across the corner.
                mainDiagonalGap = 0f;
                antiDiagonalGap = 0f;
                if (z - 1 >= 0 && x - 1 >= 0 && cellMap[z - 1][x - 1].cellType != 0)
                {
                    mainDiagonalGap = cellSizeGap;
                }
                if (z - 1 >= 0 && x + 1 < cellCount && cellMap[z - 1][x + 1].cellType != 0)
                {
                    antiDiagonalGap = cellSizeGap;
                }
                // Wall at world X = z*cellSize - cellSize/2. E.g. cellSize 2, z 3, x 1 gives X 5,
                // running along Z from 1 to 3, or from 1.5 with gap 0.5 and mainDiagonalGap set.
                if ((z - 1 >= 0 && cellMap[z - 1][x].cellType == 0 && cellMap[z][x].cellType != 0) || 
                    (z - 1 < 0 && cellMap[z][x].cellType != 0))
                {
                    vert.Add(new Vector3(z * cellSize - cellSize / 2, 0 , x * cellSize - cellSize / 2 + mainDiagonalGap));
                    vert.Add(new Vector3(z * cellSize - cellSize / 2, 0, x * cellSize + cellSize / 2 - antiDiagonalGap));
                    vert.Add(new Vector3(z * cellSize - cellSize / 2, cellHeight , x * cellSize + cellSize / 2 - antiDiagonalGap));
                    vert.Add(new Vector3(z * cellSize - cellSize / 2, cellHeight , x * cellSize - cellSize / 2 + mainDiagonalGap));

                    // This winding points the quad's front face, and the normal RecalculateNormals
                    // gives it, toward the cell's centre (+X on this side). Each side's index
                    // order is chosen so all walls face inward the same way.
                    tris.Add(3 + vertCount);
                    tris.Add(1 + vertCount);
                    tris.Add(0 + vertCount);

                    tris.Add(3 + vertCount);
                    tris.Add(2 + vertCount);
                    tris.Add(1 + vertCount);

                    chamferOffset = 0;
                    if(antiDiagonalGap !=0)
                    {
                        // The slanted face joins the trimmed wall end to the neighbouring row's
                        // edge: cellSize 2, gap 0.5, z 3, x 1 joins (5, 2.5) to (4.5, 3), a
                        // 45-degree cut.
                        vert.Add(new Vector3(z * cellSize - cellSize / 2 - antiDiagonalGap, 0, x * cellSize + cellSize / 2));
                        vert.Add(new Vector3(z * cellSize - cellSize / 2 - antiDiagonalGap, cellHeight, x * cellSize + cellSize / 2));

                        tris.Add(5 + vertCount);
                        tris.Add(4 + vertCount);
                        tris.Add(1 + vertCount);

                        tris.Add(5 + vertCount);
                        tris.Add(1 + vertCount);
                        tris.Add(2 + vertCount);
                        chamferOffset += 2;
                    }
                    if (mainDiagonalGap != 0)
                    {
                        // This pair is added after any antiDiagonalGap pair, which is why its
                        // indices are shifted by chamferOffset.
                        vert.Add(new Vector3(z * cellSize - cellSize / 2 - mainDiagonalGap, 0, x * cellSize - cellSize / 2));
                        vert.Add(new Vector3(z * cellSize - cellSize / 2 - mainDiagonalGap, cellHeight, x * cellSize - cellSize / 2));

                        tris.Add(4 + vertCount + chamferOffset);
                        tris.Add(5 + vertCount + chamferOffset);
                        tris.Add(3 + vertCount);

                        tris.Add(4 + vertCount + chamferOffset);
                        tris.Add(3 + vertCount);
                        tris.Add(0 + vertCount);
                        vertCount += 2;
                    }

                    // Totals 4, 6 or 8 vertices, because the mainDiagonalGap pair was already
                    // counted above; with both chamfers that is 2 + 4 + 2 = 8.
                    vertCount += 4 + chamferOffset;
                }


                antiDiagonalGap = 0f;
                // The -x wall takes its far-end trim from the (z+1, x-1) neighbour.
                if (z + 1 < cellCount && x - 1 >= 0 && cellMap[z + 1][x - 1].cellType != 0)
                {
                    antiDiagonalGap = cellSizeGap;
                }
                // mainDiagonalGap still holds the (z-1, x-1) check from the first side, so that block must
                // stay before this one.
                if ((x - 1 >= 0 && cellMap[z][x - 1].cellType == 0 && cellMap[z][x].cellType != 0) ||
                    (x - 1 < 0 && cellMap[z][x].cellType != 0))
                {
                    // Vertices run along world X here, at a fixed Z of x*cellSize - cellSize/2;
                    // this side only trims its ends and adds no slanted faces.
                    vert.Add(new Vector3(z * cellSize - cellSize / 2 + mainDiagonalGap, 0, x * cellSize - cellSize / 2));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2 - antiDiagonalGap, 0, x * cellSize - cellSize / 2));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2 - antiDiagonalGap, cellHeight, x * cellSize - cellSize / 2));
                    vert.Add(new Vector3(z * cellSize - cellSize / 2 + mainDiagonalGap, cellHeight, x * cellSize - cellSize / 2));

                    tris.Add(0 + vertCount);
                    tris.Add(1 + vertCount);
                    tris.Add(3 + vertCount);

                    tris.Add(1 + vertCount);
                    tris.Add(2 + vertCount);
                    tris.Add(3 + vertCount);

                    vertCount += 4;
                }

                // Both ends of the +z wall are rechecked against the z+1 row.
                mainDiagonalGap = 0f;
                if (z + 1 < cellCount && x + 1 < cellCount && cellMap[z + 1][x + 1].cellType != 0)
                {
                    mainDiagonalGap = cellSizeGap;
                }
                antiDiagonalGap = 0f;
                if (z + 1 < cellCount && x - 1 >= 0 && cellMap[z + 1][x - 1].cellType != 0)
                {
                    antiDiagonalGap = cellSizeGap;
                }
                // As on the -z side, a wall appears only on a solid cell whose z+1 neighbour is
                // type 0 or lies beyond the last row.
                if ((z + 1 < cellCount && cellMap[z + 1][x].cellType == 0 && cellMap[z][x].cellType != 0) ||
                    (z + 1 >= cellCount && cellMap[z][x].cellType != 0))
                {
                    vert.Add(new Vector3(z * cellSize + cellSize / 2, 0, x * cellSize - cellSize / 2 + antiDiagonalGap));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2, 0, x * cellSize + cellSize / 2 - mainDiagonalGap));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2, cellHeight, x * cellSize + cellSize / 2 - mainDiagonalGap));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2, cellHeight, x * cellSize - cellSize / 2 + antiDiagonalGap));

                    tris.Add(0 + vertCount);
                    tris.Add(1 + vertCount);
                    tris.Add(3 + vertCount);

                    tris.Add(1 + vertCount);
                    tris.Add(2 + vertCount);
                    tris.Add(3 + vertCount);
                    // Reset for each wall, since the -z side of this cell may have left it at 2.
                    chamferOffset = 0;
                    if(antiDiagonalGap!=0)
                    {
                        // Mirrors the -z chamfer: the face leaves the trimmed end at vertex 0 and
                        // reaches gap beyond X = z*cellSize + cellSize/2 into the next row.
                        vert.Add(new Vector3(z * cellSize + cellSize / 2 + antiDiagonalGap, 0, x * cellSize - cellSize / 2));
                        vert.Add(new Vector3(z * cellSize + cellSize / 2 + antiDiagonalGap, cellHeight, x * cellSize - cellSize / 2));

                        tris.Add(5 + vertCount);
                        tris.Add(4 + vertCount);
                        tris.Add(0 + vertCount);

                        tris.Add(5 + vertCount);
                        tris.Add(0 + vertCount);
                        tris.Add(3 + vertCount);
                        chamferOffset += 2;
                    }
                    if (mainDiagonalGap != 0)
                    {
                        vert.Add(new Vector3(z * cellSize + cellSize / 2 + mainDiagonalGap, 0, x * cellSize + cellSize / 2));
                        vert.Add(new Vector3(z * cellSize + cellSize / 2 + mainDiagonalGap, cellHeight, x * cellSize + cellSize / 2));


                        tris.Add(4 + vertCount + chamferOffset);
                        tris.Add(5 + vertCount + chamferOffset);
                        tris.Add(2 + vertCount);

                        tris.Add(4 + vertCount + chamferOffset);
                        tris.Add(2 + vertCount);
                        tris.Add(1 + vertCount);
                        vertCount += 2;
                    }

                    // Same count as on the -z side: 4, plus 2 for each chamfer present.
                    vertCount += 4 + chamferOffset;

                }


                antiDiagonalGap = 0f;
                // The +x wall takes its start trim from (z-1, x+1) and its end trim from the (z+1,
                // x+1) check above.
                if (z - 1 >= 0 && x + 1 < cellCount && cellMap[z - 1][x + 1].cellType != 0)
                {
                    antiDiagonalGap = cellSizeGap;
                }

                // mainDiagonalGap still holds the (z+1, x+1) check from the +z side, so that order matters
                // too.
                if ((x + 1 < cellCount && cellMap[z][x + 1].cellType == 0 && cellMap[z][x].cellType != 0) ||
                    (x + 1 >= cellCount && cellMap[z][x].cellType != 0))
                {
                    // Runs along world X at Z = x*cellSize + cellSize/2; like the -x side, it adds
                    // no slanted faces.
                    vert.Add(new Vector3(z * cellSize - cellSize / 2 + antiDiagonalGap, 0, x * cellSize + cellSize / 2));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2 - mainDiagonalGap, 0, x * cellSize + cellSize / 2));
                    vert.Add(new Vector3(z * cellSize + cellSize / 2 - mainDiagonalGap, cellHeight, x * cellSize + cellSize / 2));
                    vert.Add(new Vector3(z * cellSize - cellSize / 2 + antiDiagonalGap, cellHeight, x * cellSize + cellSize / 2));

                    tris.Add(3 + vertCount);
                    tris.Add(1 + vertCount);
                    tris.Add(0 + vertCount);

                    tris.Add(3 + vertCount);
                    tris.Add(2 + vertCount);
                    tris.Add(1 + vertCount);

                    vertCount += 4;
                }
            }
        }



        tempmesh.SetVertices(vert);
        tempmesh.SetTriangles(tris, 0);
        // Normals are averaged over the triangles sharing a vertex, so at wall vertices reused by
        // a chamfer they blend the wall and slanted-face directions.
        tempmesh.RecalculateNormals();
        return tempmesh;
    }
}
