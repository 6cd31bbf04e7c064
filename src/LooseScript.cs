/*
 * Swaps the body material when the animator enters this state.
 */
using UnityEngine;

public class LooseScript : StateMachineBehaviour {
  public Material mat;
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    // Needs a child named "Corpo" with a SkinnedMeshRenderer; its material becomes mat.
    SkinnedMeshRenderer smr = animator.transform.Find("Corpo").GetComponent<SkinnedMeshRenderer> ();
    smr.material = mat;
  }
}
