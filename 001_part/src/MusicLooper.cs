/*
 * Keeps a music object alive across scene loads, destroys this copy when several objects tagged
 * Music exist, and removes it once Level1 or Level2 loads.
 */
using UnityEngine;

[System.Serializable]
public class MusicLooper : MonoBehaviour {
    public virtual void Awake () {
        if(GameObject.FindGameObjectsWithTag("Music").Length > 1) 
            Destroy(gameObject);
        DontDestroyOnLoad(transform.gameObject);
    }

    public virtual void Update () {
        // Checked every frame, so removal happens on the first frame either level is active.
        if(Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level2")
            Destroy(gameObject);
    }

    public virtual void Main () {
    }
}
