using UnityEngine;

namespace MelriRia {
    /// <summary>
    /// Ring of symbol objects on a drum that turns about its local X axis; symbol indices wrap
    /// around the ring.
    /// </summary>
    public class CircularReel : MonoBehaviour {
        [SerializeField]
        private GameObject[] m_Symbols;

        private float m_RotationX;
        private float m_RotationY;
        private float m_RotationZ;

        public int Size { get { return m_Symbols.Length; } }
        /// <summary>
        /// Any integer maps into the ring, e.g. with Size 12, index 14 gives 2 and index -3 gives
        /// 9. Exact negative multiples such as -12 give 0.
        /// </summary>
        public GameObject getSymbolObject(int index) {
            if (index < 0) {
                index = (Size + (index % Size)) % Size;
            } else {
                index %= Size;
            }
            return m_Symbols[index];
        }

        public float RotationX {
            get { return m_RotationX; }
            set {
                // Replaces the whole local rotation, so a rotation set earlier through RotationY
                // is discarded.
                transform.localRotation = Quaternion.AngleAxis(value, Vector3.right);
                m_RotationX = value;
            } 
        }

        public float RotationY {
            get { return m_RotationY; }
            set {
                transform.rotation = Quaternion.AngleAxis(value, transform.up);
                m_RotationY = value;
            }
        }

        void Start() {
      
        }

        // Update is called once per frame
        void Update() {

        }

        void Destroy() {
            Go.killAllTweensWithTarget(this);
        }

        void OnDestroy() {
            Destroy();
        }
    }
}
