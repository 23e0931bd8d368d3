/*
 * Kill schedules destruction of this GameObject four seconds later via Invoke.
 */
using UnityEngine;

public class DestoyBody : MonoBehaviour
{
    public void Kill()
    {
        Invoke("DestroyB", 4);
    }

    public void DestroyB()
    {
        Destroy(gameObject);
    }

}
