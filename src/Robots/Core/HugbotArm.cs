/*
 * Coroutines that animate an arm mesh and its control point toward a target and back out.
 * BringArmInAsync eases the control point to the target and drags the mesh along behind it, firing
 * OnAttach once. PullAsync then moves the control point past the mesh, and TakeArmOutAsync lets it
 * snap back before sliding the mesh home and hiding it. Each step reparents the mesh or control
 * point in a way the next step undoes, so the coroutines are meant to run in that order.
 * SquashAndStretchMesh rescales the mesh from the x gap between the two.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Robots.Core {
  public class HugbotArm : MonoBehaviour {
    Transform m_Transform;
    public Transform Transform {
      get {
        m_Transform = m_Transform ?? GetComponent<Transform>();
        return m_Transform;
      }
    }

    [SerializeField]
    public Transform Mesh;
    [SerializeField]
    public Transform ControlPoint;

    public Action OnAttach;

    //Bring the arm from the out of the screen to the robot
    //Target the robot transform
    public IEnumerator BringArmInAsync(Transform target) {
      // Both are reset relative to their current parents, so a run starts from the same spot
      // wherever the previous run left them.
      Mesh.localPosition = Vector3.zero;
      ControlPoint.localPosition = Vector3.zero;

      Mesh.gameObject.SetActive(true);

      float movementTime = 1f;
      float timer = 0f;

      Vector3 initialPosition = ControlPoint.position;

      bool attached = false;

      // Timer is checked before it is increased, so the last frame can pass a fraction just over 1
      // (timer 1.016 gives 1.016).
      while (timer <= movementTime) {
        timer += Time.deltaTime;

        ControlPoint.position = CalterelEasing.Back.EaseOut(initialPosition, target.position, timer / movementTime);

        Vector3 meshPos = ControlPoint.position;
        meshPos.z = Mesh.position.z;

        // Mesh x is clamped at the target's x. With target x 0 and the eased point at -0.1, the
        // mesh stays at 0, and the attached flag keeps OnAttach to that first frame.
        if (meshPos.x <= target.position.x) {
          meshPos.x = target.position.x;

          if (!attached && OnAttach != null) {
            OnAttach();
            attached = true;
          }
        }
        Mesh.position = meshPos;

        SquashAndStretchMesh();

        yield return null;
      }

      // The mesh now follows the target until TakeArmOutAsync parents it back.
      Mesh.parent = target;
    }

    public IEnumerator PullAsync() {
      float timer = 0;
      float pullTime = 0.3f;

      float pullScale = 0.5f;

      while (timer <= pullTime) {
        timer += Time.deltaTime;

        // The destination is rebuilt every frame from the mesh position, 0.5 units to its right.
        Vector3 destination = Mesh.position + Vector3.right * pullScale;
        ControlPoint.position = CalterelEasing.Quadratic.EaseIn(Mesh.position, destination, timer / pullTime);

        SquashAndStretchMesh();

        yield return null;
      }

      // Parenting keeps the control point on the mesh until TakeArmOutAsync moves it back under
      // this object.
      ControlPoint.parent = Mesh;
    }

    //After ator is attached, arm is taken out 
    public IEnumerator TakeArmOutAsync() {
      float timer = 0;

      float extraPullTime = 0.4f;

      Vector3 initialControlPosition = ControlPoint.position;
      //extra pull, for effect
      while (timer <= extraPullTime) {
        timer += Time.deltaTime;

        ControlPoint.position = CalterelEasing.Back.EaseOut(initialControlPosition, Mesh.position, timer / extraPullTime);
        SquashAndStretchMesh();

        yield return null;
      }

      ControlPoint.parent = Transform;
      //Non moving effect for a while
      float armOutDelay = 0.2f;
      yield return new WaitForSeconds(armOutDelay);

      //take outt of the screen
      timer = 0;
      float movementTime = 0.5f;

      Vector3 initialMeshPosition = Mesh.position;

      while (timer <= movementTime) {
        timer += Time.deltaTime;
        Mesh.position = CalterelEasing.Quadratic.EaseIn(initialMeshPosition, Transform.position, timer / movementTime);
        yield return null;
      }

      Mesh.parent = Transform;
      Mesh.gameObject.SetActive(false);
    }

    //When streching the arm (Control point is controlling it), it should squash on Y and stretch on X
    void SquashAndStretchMesh() {
      // The gap is scaled by 0.2, and scaleY is the inverse of scaleX, so their product stays 1.
      // Mesh x 2 and control x 0 give 0.4, so scaleX is 0.6 and scaleY about 1.67. A control point
      // 1 unit to the right gives scaleX 1.2 and scaleY about 0.83.
      float stretchScale = Mesh.position.x - ControlPoint.position.x;

      float arbitraryScale = 0.2f;
      stretchScale *= arbitraryScale;

      float scaleX = 1f - stretchScale;
      float scaleY = 1f / scaleX;

      Mesh.localScale = new Vector3(scaleX, scaleY, 1f);
    }
  }

}
