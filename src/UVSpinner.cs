/*
 * Moves the material's texture offset around a circle of radius amount. The angle advances by
 * π·speed radians per second, so a speed of 1 completes a circle every two seconds.
 */
using UnityEngine;

public class UVSpinner : MonoBehaviour
{
    public Material targetMaterial;

    public float speed;
    public float amount;

    float direction = 0.0f;

    // Update is called once per frame
    void Update()
    {
        direction += speed * Time.deltaTime * Mathf.PI;
        Vector2 offset = new Vector2(Mathf.Cos(direction) * amount, Mathf.Sin(direction) * amount);
        targetMaterial.mainTextureOffset = offset;
    }
}
