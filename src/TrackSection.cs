/*
 * Keeps at most one instance each of the section's track pattern and building pattern in their
 * containers. Reload empties a container and instantiates the current pattern; Switch sets the
 * pattern and then reloads.
 */
using UnityEngine;

public class TrackSection : MyMonoBehaviour {
    [SerializeField] private Transform itemContainer;
    [SerializeField] private Transform buildingContainer;

    public TrackPattern trackPattern;
    public BuildingPattern buildingPattern;

    private BuildingPattern oldBuildingPattern;

    public void ReloadTrack() {
        DestroyAllItem();
        if (trackPattern) {
            // A null pattern leaves the container empty.
            Instantiate(trackPattern, itemContainer);
        }
    }

    public void ReloadBuilding() {
        DestroyAllBuilding();
        if (buildingPattern) {
            Instantiate(buildingPattern, buildingContainer);
        }
    }

    public void SwitchTrack(TrackPattern pattern) {
        trackPattern = pattern;

        ReloadTrack();
    }

    public void SwitchBuilding(BuildingPattern pattern) {
        buildingPattern = pattern;
        ReloadBuilding();
    }

    private void DestroyAllItem() {
        // Outside play mode Unity does not allow Destroy, so the immediate variant is used there.
        if (Application.isPlaying) {
            itemContainer.DestroyAllChildren();
        }
        else {
            itemContainer.DestroyAllChildrenImmediate();
        }
    }

    private void DestroyAllBuilding() {
        if (Application.isPlaying) {
            buildingContainer.DestroyAllChildren();
        }
        else {
            buildingContainer.DestroyAllChildrenImmediate();
        }
    }

    #region editor

    [InspectorButton("")]
    private void ReloadTrackAndBuilding() {
        ReloadTrack();
        ReloadBuilding();
    }

    #endregion
}
