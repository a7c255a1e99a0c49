using UnityEngine;

public class SelfRotate : MonoBehaviour
{
    public float speed = 300f;

    // Update is called once per frame
    private void Update()
    {
        // speed is in degrees per second; 300 makes a full turn in 1.2 s.
        transform.Rotate(-Vector3.forward, speed * Time.deltaTime);
    }
}
