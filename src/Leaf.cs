/*
 * Moves one leaf across an area 1280 units wide. It starts at a random x at y -450 and drifts
 * right and down with a wobble taken from its current rotation. Past 1.4 times the half width (640
 * * 1.4 = 896) it re-enters at the left edge with a new height, angle and speed.
 */
using UnityEngine;

public class Leaf : MonoBehaviour {

  private int width;
  private Vector2 speed;
  private float angularSpeed;

  public FallingLeafs fallingLeafs;

  void Start () {
    width = 1280;

    InitVelocity();
    InitPosition();
  }

  private void InitVelocity() {
    speed = new Vector2(Random.Range(80.0f, 30), Random.Range(-30.0f, -80));
    angularSpeed = Random.Range(20f, 30);
  }

  private void InitPosition() {
    transform.localPosition = new Vector3(Random.Range(-width/2, width/2), -450, 0);
    transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
  }

  private void ReInit() {
    transform.localPosition = new Vector3(-width/2, Random.Range(-450, 350), 0);
    transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
    InitVelocity();
  }

  void Update () {
    Vector3 position = transform.position;
    position.x += ((speed.x * Time.deltaTime * 1.2f) + (Mathf.Cos(transform.localEulerAngles.z * Mathf.Deg2Rad) * Time.deltaTime * 10));
    // The sine term is taken as an absolute value, so the wobble only ever pushes up against the
    // downward speed.
    position.y += ((speed.y * Time.deltaTime * 1.2f) + Mathf.Abs((Mathf.Sin(transform.localEulerAngles.z * Mathf.Deg2Rad) * Time.deltaTime * 100)));

    Vector3 euler = transform.localEulerAngles;
    euler.z += (angularSpeed * Time.deltaTime);
    transform.localEulerAngles = euler;

    transform.position = position;
    if(position.x >= (width / 2) * 1.4f) {
      ReInit();
    }
  }
}
