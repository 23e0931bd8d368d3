/*
 * Lazily created, non-MonoBehaviour singleton that holds one shared Mode integer across scene
 * loads.
 */
using UnityEngine;

public sealed class GameManager
{
    private GameManager() { }
    private static GameManager GM;

    public int Mode;

    public static GameManager instance
    {
        get
        {
            if(GM == null)
            { GM = new GameManager(); }
            return GM;
        }
    }

}
