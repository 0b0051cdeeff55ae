/*
 * When they exist, two named foreground children are raised by 0.91 local units on the y axis,
 * once, as the object wakes.
 */
using UnityEngine;

public class ParallaxForIPad : MonoBehaviour
{
    private void Awake()
    {
        string[] names = new string[]{ "fg_assets_0_MESH", "fg_assets_6_MESH" };
        foreach(string name in names)
        {
            Transform t = this.transform.Find(name);
            if(t)
            {
                Vector3 np = t.transform.localPosition;
                np.y += 0.91f;
                t.transform.localPosition = np;
            }
        }
    }
}
