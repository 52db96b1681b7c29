/*
 * Removes particle effects. Non-looping systems are recycled after one duration. DestroyGracefully
 * detaches an effect, turns off looping and emission, and destroys it after its duration.
 */
using UnityEngine;

public class ParticleAutodestruct : MonoBehaviour
{
    void Start()
    {
        if(!GetComponent<ParticleSystem>().loop)
            Invoke("Recycle", GetComponent<ParticleSystem>().duration);
    }

    void Recycle()
    {
        gameObject.Recycle();
    }

    public void DestroyGracefully()
    {
        DestroyGracefully(gameObject);
    }

    public static void DestroyGracefully(GameObject go)
    {
        go.transform.parent = null;
        go.GetComponent<ParticleSystem>().loop = false;
        go.GetComponent<ParticleSystem>().enableEmission = false;
        Destroy(go, go.GetComponent<ParticleSystem>().duration);
    }
}
