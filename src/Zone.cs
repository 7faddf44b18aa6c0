/*
 * Counts how many callers currently hold a region and tints its material to show whether it is
 * open, claimed once, or claimed more than once. Start caches the material and shows the renderer
 * only when both the debug flag and ShowZones are set. Claim and Release are meant to be called in
 * matching pairs. An extra Release is clamped back to zero and logs a warning.
 */
using UnityEngine;
using MelbeTiaTools;

// Marks a region as claimed and free for interaction
public class Zone : MonoBehaviour {

  int numClaims; // Use instead of bool, so that multiple objects can safetly claim
  Material material;
  public Color openColor;
  public Color doubleClaimedColor; // AKA Sketchy
  public Color claimedColor;

  void Start() {
    LinkReferences();
    numClaims = 0;
    if (Singleton<FishMinigameManager>.Instance.DEBUG &&
        Singleton<ZoneManager>.Instance.ShowZones) {
      GetComponent<Renderer>().enabled = true;
      RenderZoneColor();
    }
  }

  void LinkReferences() {
    material = gameObject.GetComponent<Renderer>().material;
  }

  public void Claim() {
    numClaims++;
    if (numClaims > 1) {
      material.color = doubleClaimedColor;
    } else {
      material.color = claimedColor;
    }
  }

  public void Release() {
    // For example, after two claims and one release, numClaims is 1, so the zone stays claimed and
    // shows claimedColor.
    numClaims--;
    if (numClaims < 0) {
      Debug.LogWarning("Tried to release an unclaimed zone. Calls to claim and release must be"
        + "symmetrical.");
      numClaims = 0;
    }
    RenderZoneColor();
  }

  void RenderZoneColor() {
    if (numClaims > 1) {
      material.color = doubleClaimedColor;
    } else if (numClaims == 1) {
      material.color = claimedColor;
    } else {
      material.color = openColor;
    }
  }

  public bool IsClaimed() {
    return numClaims > 0;
  }

  public void SetSize(float size) {
    float kBorderThickness = 0.1f;
    // For example, a size of 1 gives a Y scale of 0.9. Any size of 0.1 or less logs an error and
    // falls back to 0.1.
    float localYScale = size - kBorderThickness;
    if (localYScale <= 0) {
      Debug.LogError("Tried to set zone to an invalid size.");
      localYScale = 0.1f;
    }
    float kXscale = 4.5f;
    transform.localScale = new Vector3(kXscale, localYScale, 1);
  }

}
