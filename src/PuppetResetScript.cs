/*
 * Records the local transform, active state and renderer enabled flags of every descendant of a
 * target when the component wakes, and writes them back each time it is disabled, so the rig
 * returns to its recorded pose. The record lives in transRecord, is keyed by Transform and is
 * taken only once, in Awake. Both the save and the restore walk the hierarchy depth-first. The
 * target itself is not recorded, and descendants added after Awake are skipped on restore,
 * although their children are still visited.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuppetResetScript : MonoBehaviour
{
    [Tooltip("Defaults to self")]
    [SerializeField]
    Transform target;
    
    /// <summary>
    /// A renderer reference is null when the child lacks that component, and its enabled flag is
    /// then unused.
    /// </summary>
    struct TransformData
    {
        public Vector3 pos;
        public Quaternion rot;
        public Vector3 scale;
        public bool enabled;

        public SpriteRenderer spriteRenderer;
        public bool spriteRendererEnabled;

        public MeshRenderer meshRenderer;
        public bool meshRendererEnabled;
        
        public SkinnedMeshRenderer skinnedMeshRenderer;
        public bool skinnedMeshRendererEnabled;
    }

    /// <summary>
    /// Filled once in Awake and only read afterwards, so a later change to the hierarchy is not
    /// re-recorded.
    /// </summary>
    Dictionary<Transform, TransformData> transRecord = new Dictionary<Transform, TransformData>();

    void Awake ()
    {
        if ( target == null ) 
        {
            // An unset target means this object's own descendants are recorded.
            target = transform;
        }
        SaveChildren( target );
    }

    void SaveChildren( Transform a_parent ) 
    {
        foreach ( Transform child in a_parent ) 
        {
            TransformData record = new TransformData();
            record.pos = child.localPosition;
            record.rot = child.localRotation;
            record.scale = child.localScale;
            
            GameObject curChild = child.gameObject;
            record.enabled = curChild.activeSelf;
            record.spriteRenderer = curChild.GetComponent<SpriteRenderer>();
            // Unity's bool conversion treats a missing component as false, so absent renderers are
            // skipped.
            if (record.spriteRenderer)
            {
                record.spriteRendererEnabled = record.spriteRenderer.enabled;
            }
            record.meshRenderer = curChild.GetComponent<MeshRenderer>();
            if (record.meshRenderer)
            {
                record.meshRendererEnabled = record.meshRenderer.enabled;
            }
            record.skinnedMeshRenderer = curChild.GetComponent<SkinnedMeshRenderer>();
            if (record.skinnedMeshRenderer)
            {
                record.skinnedMeshRendererEnabled = record.skinnedMeshRenderer.enabled;
            }

            // Assigning through the indexer overwrites an existing entry instead of throwing.
            transRecord[child] = record;
            
            if ( child.childCount > 0 ) 
            {
                SaveChildren( child );
            }

        }
    }

    /// <summary>
    /// Runs when the component is disabled, including when its GameObject is deactivated or
    /// destroyed.
    /// </summary>
    void OnDisable ()
    {
        LoadChildren( target );
    }

    void LoadChildren( Transform a_parent )
    {
        for ( int i = 0; i < a_parent.childCount; ++i ) 
        {
            Transform child = a_parent.GetChild( i );
            // Children not in the record keep their current state, but the recursion below still
            // reaches their descendants.
            if ( transRecord.ContainsKey( child ) ) 
            {
                TransformData curTransform = transRecord[child];

                child.localPosition = transRecord[child].pos;
                child.localRotation = transRecord[child].rot;
                child.localScale = transRecord[child].scale;
                
                GameObject curChild = child.gameObject;
                curChild.SetActive (transRecord[child].enabled);
                
                // Renderer flags are set directly, which works even when the child has just been
                // made inactive.
                if (curTransform.spriteRenderer)
                {
                    curTransform.spriteRenderer.enabled = curTransform.spriteRendererEnabled;
                }
                if (curTransform.meshRenderer)
                {
                    curTransform.meshRenderer.enabled = curTransform.meshRendererEnabled;
                }
                if (curTransform.skinnedMeshRenderer)
                {
                    curTransform.skinnedMeshRenderer.enabled = curTransform.skinnedMeshRendererEnabled;
                }



                child.gameObject.SetActive( transRecord[child].enabled );
            }
		

            if ( child.childCount > 0 ) 
            {
                LoadChildren( child );
            }
        }
    }

}
