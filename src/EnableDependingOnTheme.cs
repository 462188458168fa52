/*
 * Each time this component is enabled, it activates every target object if the current theme id
 * appears in the configured list, and deactivates all of them otherwise.
 */
using UnityEngine;

public class EnableDependingOnTheme : MonoBehaviour {
    [SerializeField]
    private GameObject[] targetObjects;
    [SerializeField]
    private int[] themesWhereTargetsWillBeEnabled;

    private void OnEnable() {
        // Without a PatternSystem instance, the targets keep whatever active state they already
        // had.
        if(PatternSystem.instance==null) {
            return;
        }
        int i=0;
        // A linear search that stops at the first match, so i equals the array length only when
        // the theme is absent.
        for(; i<themesWhereTargetsWillBeEnabled.Length && themesWhereTargetsWillBeEnabled[i]!=PatternSystem.instance.CurrentThemeId; i++) ;
        enableObjectsIf(i<themesWhereTargetsWillBeEnabled.Length);
    }

    private void enableObjectsIf(bool condition) {
        for(int i=0; i<targetObjects.Length; i++) {
            targetObjects[i].SetActive(condition);
        }
    }
}
