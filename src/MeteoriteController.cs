using UnityEngine;

public class MeteoriteController : MonoBehaviour {
    public float rotationSpeedMin = 0;
    public float rotationSpeedMax = 0;

	// Use this for initialization
	void Start () {
        transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
	}
	
	// Update is called once per frame
	void Update () {
        // A new random speed is drawn every frame, so the spin rate wobbles between the minimum
        // and maximum.
        transform.Rotate(new Vector3(0, 0, Random.Range(rotationSpeedMin, rotationSpeedMax)) * Time.deltaTime);
	}
}
