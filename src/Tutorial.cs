using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject []tutorials;

    // Start is called before the first frame update
    void Start()
    {
        // Indexed by level; a level past the array or with a null entry shows no tutorial.
        if (tutorials.Length > GameManager.levelNumber && tutorials[GameManager.levelNumber] != null)
        {
            tutorials[GameManager.levelNumber].SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
