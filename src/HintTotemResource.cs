/*
 * Tints a text mesh blue while the resource-increase cast is active and black otherwise. Awake
 * fetches the mesh before Start adds a CastListener and syncs with CastManager; the enable and
 * disable handlers ignore other cast types.
 */
using UnityEngine;

public class HintTotemResource : MonoBehaviour {
    bool _castEnabled = false;

    string castString = "(+2)";

    tk2dTextMesh textMesh;

    public bool castEnabled {
        // Return cast_enabled
        get {
            return _castEnabled;
        }

        // Toggle cast_enabled
        set {
            // Setting the same value does nothing, so the color change and Commit run only on a
            // real change. ToggleCastValue reads the old flag to pick the color and then flips it.
            if (_castEnabled != value) {
                ToggleCastValue();
            }
        }
    }

    void ToggleCastValue() {

        if (_castEnabled) {
            this.textMesh.color = Color.black;
        } else {
            this.textMesh.color = Color.blue;
        }
        this.textMesh.Commit();

        _castEnabled = !_castEnabled;
    }

    void Awake() {
        this.textMesh = GetComponent<tk2dTextMesh>(); // Get current tk2dTextMesh
    }

	void Start () {
        gameObject.AddComponent<CastListener>();
        this.castEnabled = CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_RESOURCE_INCREASE);
	}

    void OnCastEnable( CastManager.CastType castType ) {
        if (castType == CastManager.CastType.CAST_RESOURCE_INCREASE) castEnabled = true;
    }

    void OnCastDisable( CastManager.CastType castType ) {
        if (castType == CastManager.CastType.CAST_RESOURCE_INCREASE) castEnabled = false;
    }
}
