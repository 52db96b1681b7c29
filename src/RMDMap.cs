/*
 * Builds a heightmap by recursive midpoint displacement. It starts from one square of four
 * random-height corners and splits each square into four, setting new heights from averages plus
 * random offsets. The returned array is the corners of every leaf quad, four points each, listed
 * quad by quad.
 */
using System.Collections.Generic;
using UnityEngine;

public class RMDMap {

	/// <summary>
	/// When true, the four edge midpoints get no random offset and only the centre is displaced.
	/// </summary>
	public bool island;

    private List<Vector3> primaryPoints;

    public float size = 64f;
    public float height = 0.5f;
    public int totalIterations = 6;

    public RMDMap(float size, float height, bool island)
    {
        this.size = size;
        this.height = height;
        this.island = island;

        // Truncated base-2 log of size, one split per halving of the side; callers may overwrite
        // it, as RMDTexture does.
        totalIterations = (int)Mathf.Log(size, 2);

        // Corners run (0,size), (size,size), (size,0), (0,0) in x,z, and RMDFunction reads them in
        // that order as a, b, c, d.
        primaryPoints = new List<Vector3>(new Vector3[] { 
			new Vector3(0, Random.value * height, size),
			new Vector3(size, Random.value * height, size),
			new Vector3(size, Random.value * height, 0),
			new Vector3(0, Random.value * height, 0)});
    }

    public Vector3[] generateMap()
    {
        return RMDFunction(primaryPoints, totalIterations).ToArray();
    }

    /// <summary>
    /// Each level splits a square into four quads, so n iterations return 4^n leaf quads of four
    /// points each; 4 iterations give 256 quads and 1024 points, which is 32x32; 5 give 64x64.
    /// </summary>
    public List<Vector3> RMDFunction(List<Vector3> originalPoints, int iterations)
    {
        if (iterations <= 0)
            return originalPoints;

        iterations--;

        //Recursively split the points up

        float gaussianFactors = 1;

        Vector3 a = originalPoints[0];
        Vector3 b = originalPoints[1];
        Vector3 c = originalPoints[2];
        Vector3 d = originalPoints[3];

        // The quad's side length along x, which halves on each level because each sub-quad's
        // second point lies half a side from its first.
        float distance = b.x - a.x;

        //take the midpoints

        Vector3 ab = LibProcgen.Midpoint(a, b);
        Vector3 bc = LibProcgen.Midpoint(b, c);
        Vector3 cd = LibProcgen.Midpoint(c, d);
        Vector3 da = LibProcgen.Midpoint(d, a);

        Vector3 abcd = LibProcgen.Midpoint(a, c);

        //take the averages
        abcd.y = (a.y + b.y + c.y + d.y) / 4f;
        ab.y = (a.y + b.y + abcd.y) / 3f;
        bc.y = (b.y + c.y + abcd.y) / 3f;
        cd.y = (c.y + d.y + abcd.y) / 3f;
        da.y = (a.y + d.y + abcd.y) / 3f;

        //add gaussian factors

        if (!island)
        {
            // The offset scales with side and height; with size 64 and height 0.5 the top level
            // moves a point by up to 16, then 8, then 4.
            ab.y += (Random.value - 0.5f) * distance * height * gaussianFactors;
            bc.y += (Random.value - 0.5f) * distance * height * gaussianFactors;
            cd.y += (Random.value - 0.5f) * distance * height * gaussianFactors;
            da.y += (Random.value - 0.5f) * distance * height * gaussianFactors;
        }
        abcd.y += (Random.value - 0.5f) * distance * height * gaussianFactors;

        // Each sub-quad keeps the a, b, c, d corner order, so distance stays positive on the next
        // level.
        var subPoints1 = new List<Vector3>(new Vector3[] {a, ab, abcd, da});
        var subPoints2 = new List<Vector3>(new Vector3[] { ab, b, bc, abcd });
        var subPoints3 = new List<Vector3>(new Vector3[] { abcd, bc, c, cd });
        var subPoints4 = new List<Vector3>(new Vector3[] { da, abcd, cd, d });


        List<Vector3> list1 = RMDFunction(subPoints1, iterations);
        List<Vector3> list2 = RMDFunction(subPoints2, iterations);
        List<Vector3> list3 = RMDFunction(subPoints3, iterations);
        List<Vector3> list4 = RMDFunction(subPoints4, iterations);

        var finalList = new List<Vector3>();
        finalList.AddRange(list1);
        finalList.AddRange(list2);
        finalList.AddRange(list3);
        finalList.AddRange(list4);

        return finalList;
    }

}
