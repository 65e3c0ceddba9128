// Plain stand-in of the Bone2D animation plug-in (namespace Bone2D): an armature plays its
// animations on its Animator and calls back when the clip's length has passed; a slot shows one
// display child at a time and tints its displays. No bone animation is computed.
using System;
using UnityEngine;

namespace Bone2D
{
    [Serializable]
    public class TextureFrames
    {
        public Material[] materials = new Material[0];
    }

    public class Armature : MonoBehaviour
    {
        public TextureFrames textureFrames = new TextureFrames();
        string m_Playing;
        Action m_OnComplete;

        public Slot[] slots => GetComponentsInChildren<Slot>(true);

        public Animator animator => GetComponent<Animator>() ?? gameObject.AddComponent<Animator>();

        public void PlayAnimation(string animName, float crossFade) { PlayAnimation(animName, null, crossFade); }

        /// <summary>Plays on the animator; onComplete runs once the clip's length has passed at the
        /// animator's speed, unless another animation was played first.</summary>
        public void PlayAnimation(string animName, Action onComplete = null, float crossFade = 0f)
        {
            m_Playing = animName;
            m_OnComplete = onComplete;
            animator.Play(animName);
        }

        void Update()
        {
            Animator anim = animator;
            if (m_OnComplete == null || anim.currentState != m_Playing || anim.stateTime < anim.clipLength) return;
            Action callback = m_OnComplete;
            m_OnComplete = null;
            callback();
        }

        public Slot GetSlot(string slotName)
        {
            foreach (Slot slot in slots)
                if (slot.name == slotName) return slot;
            return null;
        }

        public void ChangeSlotDisplayIndex(string slotName, int index) { GetSlot(slotName).displayIndex = index; }

        /// <summary>Gives the mesh object the sprite of the display object named spriteName.</summary>
        public void ChangeSpriteMesh(string meshName, string spriteName)
        {
            SpriteRenderer mesh = null, source = null;
            foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (r.name == meshName) mesh = r;
                else if (r.name == spriteName) source = r;
            }
            mesh.sprite = source.sprite;
            Debug.Log("mesh: " + meshName + " shows " + spriteName);
        }
    }

    /// <summary>Its display children are the ones with a SpriteRenderer; other children (targets,
    /// arrows) are left alone.</summary>
    public class Slot : MonoBehaviour
    {
        [SerializeField] int m_DisplayIndex;
        [SerializeField] Color m_Color = Color.white;

        public Armature armature => GetComponentInParent<Armature>();

        public int displayIndex
        {
            get => m_DisplayIndex;
            set
            {
                m_DisplayIndex = value;
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);
                    if (child.GetComponent<SpriteRenderer>()) child.gameObject.SetActive(i == value);
                }
            }
        }

        public GameObject currentDisplay => m_DisplayIndex >= 0 && m_DisplayIndex < transform.childCount ? transform.GetChild(m_DisplayIndex).gameObject : null;

        public Color color
        {
            get => m_Color;
            set
            {
                m_Color = value;
                foreach (Transform child in transform)
                {
                    var r = child.GetComponent<SpriteRenderer>();
                    if (r) r.color = value;
                }
            }
        }
    }
}
