using UnityEngine;

/// <summary>
/// Sits on the MiniMap object and receives ShowMiniMap / DismissMiniMap. It hides the map by its
/// renderer and keeps the object active, so that it can still be found by its tag.
/// </summary>
public class MiniMapDisplay : MonoBehaviour {

    void ShowMiniMap()
    {
        GetComponent<Renderer>().enabled = true;
    }

    void DismissMiniMap()
    {
        GetComponent<Renderer>().enabled = false;
    }
}
