/*
 * A configurable asset that maps theme ids to four floor materials: default, tunnel transition,
 * cross center and cross side. A tunnel floor material is also held apart from any theme. Each
 * getter indexes floorMaterialsByTheme by theme id. It falls back to the matching field of
 * defaultFloor when the id is out of range or that theme leaves the field unset.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "FloorMaterialSelector", menuName = "PatternSystem/FloorMaterialSelector", order = 1)]
public class FloorMaterialSelector : ScriptableObject {
    [SerializeField]
    private Material tunnelFloorMaterial;
    [SerializeField]
    private ThemeFloorMaterials defaultFloor;
    [SerializeField]
    private ThemeFloorMaterials[] floorMaterialsByTheme;

    public Material GetMaterialForTheme(int themeId) {
        // The fallback is decided per field. For example, with three entries, theme 5 and theme -1
        // both get defaultFloor.defaultMaterial. Theme 1 with a null defaultMaterial also gets it,
        // even if its other fields are set. The fallback itself may be null and is returned as is.
        if(themeId<0 || themeId>=floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].defaultMaterial==null) {
            return defaultFloor.defaultMaterial;
        }
        return floorMaterialsByTheme[themeId].defaultMaterial;
    }

    public Material TunnelFloorMaterial {
        get { return tunnelFloorMaterial; }
    }

    public Material GetTransitionMaterialBetweenTunnelAndTheme(int themeId) {
        if(themeId<0 || themeId>=floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].transitionWithTunnelMaterial==null) {
            return defaultFloor.transitionWithTunnelMaterial;
        }
        return floorMaterialsByTheme[themeId].transitionWithTunnelMaterial;
    }

    public Material GetCrossCenterMaterialForTheme(int themeId) {
        if(themeId<0 || themeId>=floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].crossCenterMaterial==null) {
            return defaultFloor.crossCenterMaterial;
        }
        return floorMaterialsByTheme[themeId].crossCenterMaterial;
    }

    public Material GetCrossSideMaterialForTheme(int themeId) {
        if(themeId<0 || themeId>=floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].crossSideMaterial==null) {
            return defaultFloor.crossSideMaterial;
        }
        return floorMaterialsByTheme[themeId].crossSideMaterial;
    }

    /// <summary>
    /// One theme's set of floor materials. Any field left null makes the getters use the default
    /// set's field for that slot.
    /// </summary>
    [System.Serializable]
    public class ThemeFloorMaterials {
        public Material defaultMaterial;
        public Material transitionWithTunnelMaterial;
        public Material crossCenterMaterial;
        public Material crossSideMaterial;
    }
}
