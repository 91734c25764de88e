/*
 * In Start, spawns NumberOfNPC yellow "@" labels with the same size and centering, so the cost of
 * the two text components can be compared. A SpawnType of 0 uses a TextMeshPro component, and any
 * other value uses the built-in TextMesh with TheFont.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public Font TheFont;
        public int NumberOfNPC = 12;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // TextMesh Pro Implementation
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every object sits at the origin, because only the number of objects matters
                    // here.
                    go.transform.position = new Vector3(0f, 0f, 0f);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0f, 0f, 0f);

                    // Old Text implementation                  
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The renderer draws with the font's own material, so TheFont must be assigned
                    // for this branch to run.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
