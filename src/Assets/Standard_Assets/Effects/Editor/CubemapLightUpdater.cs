using UnityEngine;

/// <summary>
/// Update a global shader variable with the transpose of the rotation matrix.
/// 
/// This variable is used by the shader to transform
/// the cubemap from world coords into local coords.
/// </summary>
[RequireComponent (typeof (Camera))]
[System.Serializable]
public class CubemapLightUpdater : MonoBehaviour {
	
    /// <summary>
    /// Runs just before this camera renders, so the shader always gets the orientation of the
    /// camera about to draw.
    /// </summary>
    public void  OnPreRender (){
        Matrix4x4 camToWorldMat = camera.cameraToWorldMatrix;
		
        // Set t-component to 0, because we don't want to take
        // the position of the camera into account, just the orientation.
        camToWorldMat.SetColumn(3, new Vector4(0,0,0,1));
		
        Shader.SetGlobalMatrix("_ViewToWorld", camToWorldMat);
    }
}
