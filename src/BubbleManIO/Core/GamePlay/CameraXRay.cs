/*
 * Keeps the player visible from this camera by giving blocking buildings an x-ray look. Each frame
 * a ray from camera to player, limited to the x-ray layers, finds a blocker and copies the x-ray
 * material's properties into its material. When nothing blocks, the default material's properties
 * are copied back. Trigger events handle the camera being inside a building, which stays
 * transparent until exit. One building material at a time is tracked.
 */
using UnityEngine;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(Camera))]
    public class CameraXRay : MonoBehaviour
    {
        [SerializeField] private Transform m_playerTransform;
        [SerializeField] private LayerMask m_xRayLayers;
        [SerializeField] private Material m_xRayMaterial;
        [SerializeField] private Material m_defaultMaterial;
        [SerializeField, Range(0, 1)] private float m_xRayAlpha;
        private Transform m_transform;
        private bool m_isBuildingInterfering = false;
        private bool m_isInBuilding = false;
        /// <summary>
        /// The one altered building material. Renderer.material returns that renderer's own
        /// instance, so other buildings sharing the asset are unaffected.
        /// </summary>
        private Material m_interferingBuildingMaterial;
        
        private void Start()
        {
            m_transform = GetComponent<Transform>();
        }

        private void MakeMaterialOpaque(Material material)
        {
            m_isBuildingInterfering = false;
            material.CopyPropertiesFromMaterial(m_defaultMaterial);
        }

        private void MakeMaterialTransparent(Material material)
        {
            m_isBuildingInterfering = true;
            material.CopyPropertiesFromMaterial(m_xRayMaterial);
        }
        


        private void Update()
        {
            if (m_playerTransform == null)
            {
                // Once the player is gone, the component removes itself and leaves the last
                // material state as it is.
                Destroy(this);
                return;
            }

            RaycastHit rcHit;
            var direction = (m_playerTransform.position - m_transform.position).normalized;
            // The ray stops at the player, so buildings behind the player are ignored.
            if (Physics.Raycast(m_transform.position, direction, out rcHit,
                Vector3.Distance(m_transform.position, m_playerTransform.position), m_xRayLayers))
            {
                // While one building is transparent, a different blocker is not switched. The
                // tracked one stays until it is made opaque.
                if (!m_isBuildingInterfering)
                {
                    m_interferingBuildingMaterial = rcHit.collider.GetComponent<MeshRenderer>().material;
                    MakeMaterialTransparent(m_interferingBuildingMaterial);
                }
            }
            else if (!m_isInBuilding && m_interferingBuildingMaterial != null)
            {
                // Not restored while the camera is inside a building, because the trigger exit
                // restores that material.
                MakeMaterialOpaque(m_interferingBuildingMaterial);
            }
        }

        private void OnTriggerEnter(Collider other)
        {


            // Layer mask test, where bit n stands for layer n. E.g. layer 8 checks 1 << 8 = 256.
            if ((m_xRayLayers.value & (1 << other.gameObject.layer)) != 0)
            {
                // Restores any building the raycast changed before switching to the one the camera
                // entered.
                if (m_interferingBuildingMaterial != null) MakeMaterialOpaque(m_interferingBuildingMaterial);
                m_interferingBuildingMaterial = other.gameObject.GetComponent<MeshRenderer>().material;
                MakeMaterialTransparent(m_interferingBuildingMaterial);
                m_isInBuilding = true;
            }
        }
        private void OnTriggerExit(Collider other)
        {
            if ((m_xRayLayers.value & (1 << other.gameObject.layer)) != 0)
            {
                MakeMaterialOpaque(m_interferingBuildingMaterial);
                m_isInBuilding = false;
            }
        }
    }
}
