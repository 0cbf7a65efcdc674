/*
 * Editor tool that fills a polygon with prefab copies on a regular grid. Distribute clears
 * nodesRoot, waits until its children are gone, takes the bounding box of polygonNodes and steps
 * through it by gap. It spawns a numbered instance at each grid point that ContainsPoint places
 * inside the polygon. In play mode, Awake disables the component and removes its MeshRenderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[ExecuteInEditMode]
public class DistributeOnPolygon : MonoBehaviour
{
    public GameObject prefab;
    public Transform pathRoot;
    public Transform nodesRoot;

    public bool clean;
    public bool redraw;

    public Vector2 gap = new Vector2(4, 4);
    private float pathLength;
    private MeshFilter meshFilter;

    public List<Vector3> polygonNodes;
    public Material editorDisplayMaterial;

    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();

        polygonNodes = new List<Vector3>();
        if(Application.isPlaying)
        {
            enabled = false;
            MeshRenderer mr = GetComponent<MeshRenderer>();
            if(mr !=null)
            {
                Destroy(mr);
            }
        }
    }

    bool ContainsPoint(List<Vector3> polygon, Vector3 p)
    {
        // Even-odd ray test: each edge whose y range holds p.y, with the lower end counted and the
        // upper end excluded, flips the result when p lies left of the crossing. For the square
        // (0,0),(2,0),(2,2),(0,2) and p (1,1), the crossing at x 2 flips the result and the
        // crossing at x 0 does not, so p is inside.
        int i, j = polygon.Count - 1;
        bool result = false;
        for (i = 0; i < polygon.Count; j = i++)
        {
            if ((polygon[i].y <= p.y && p.y < polygon[j].y) ||
                (polygon[j].y <= p.y && p.y < polygon[i].y))
            {
                if (p.x < (polygon[j].x - polygon[i].x) * (p.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
                {
                    result = !result;
                }
            }
        }
        return result;
    }

    public IEnumerator Distribute()
    {
  
        
        CleanPath();

        while (nodesRoot.childCount != 0)
        {
            yield return new WaitForEndOfFrame();           
        }
        
        Vector2 min = new Vector2(int.MaxValue, int.MaxValue);
        Vector2 max = new Vector2(int.MinValue, int.MinValue);

        foreach (Vector2 pos in polygonNodes)
        {
            min = Vector2.Min(min, pos);
            max = Vector2.Max(max, pos);
        }

        Vector2 pos2 = min;


        int counter = 0;
        do
        {
            do
            {
                if (ContainsPoint(polygonNodes, pos2))
                {
                    GameObject go = Instantiate(prefab);
                    go.transform.parent = nodesRoot.transform;

                    go.name = counter.ToString();
                    counter++;
                    go.transform.localPosition = pos2;
                }

                // Rows always begin at min and stop before max: with min.x 0, max.x 10 and gap.x
                // 4, x is tested at 0, 4 and 8.
                pos2.x += gap.x;
            } while (pos2.x < max.x);

            pos2.x = min.x;
            pos2.y += gap.y;
        } while (pos2.y < max.y);
        
    }

    public void CleanPath()
    { 
        foreach (Transform n in nodesRoot)
        {
            DestroyImmediate(n.gameObject);
        }

        // Repeats until nodesRoot is empty, in case the pass above leaves any child behind.
        if (nodesRoot.childCount > 0)
        {
            CleanPath();
        }
    }

    void Update()
    {
    }

}
