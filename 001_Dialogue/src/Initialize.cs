using UnityEngine;

// Initial loading sequence
public class Initialize : MonoBehaviour
{
    void Start()
    {
        LevelLoader.get.Load(1);
    }
}
