// Stand-in for the CMF character controller's AdvancedWalkerController: it carries a momentum and,
// while enabled, moves its object by it.
using UnityEngine;

namespace CMF
{
    public class AdvancedWalkerController : MonoBehaviour
    {
        public Vector3 momentum;

        public void AddMomentum(Vector3 momentum) => this.momentum += momentum;

        void FixedUpdate() => transform.position += momentum * Time.deltaTime;
    }
}
