/*
 * Renders a camera into a shared render texture and saves the result as a PNG in a fixed folder.
 * The file name is the camera's lowercased name plus a counter, so a camera named Front gives
 * front-3.png. F9 captures the main camera. SnapMultiple captures a list of cameras under one
 * counter value, then advances the counter.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RuntimeScreenshot : MonoBehaviour
{
  [SerializeField] private RenderTexture renderTexture;
  [SerializeField] private string folder = "C:/Users/user/Documents/Projects/Unity/Renlatia - KitBash/Build/Share/png/";

  int iterationCount;

  private void LateUpdate()
  {
    if (Input.GetKeyDown(KeyCode.F9))
    {
      TakeScreenshot(Camera.main);
    }
  }

  public void Snap(Camera cam)
  {
    TakeScreenshot(cam);
    iterationCount += 1;
  }

  public void SnapMultiple(List<Camera> cameras)
  {
    foreach (var cam in cameras)
    {
      TakeScreenshot(cam);
    }

    iterationCount += 1;
  }

  private void TakeScreenshot(Camera cam)
  {
    // The camera's own target is put back afterwards.
    RenderTexture cameraTargetTexture = cam.targetTexture;
    cam.targetTexture = renderTexture;

    // The previously active render texture is saved here and restored afterwards, because
    // ReadPixels reads from whichever texture is currently active.
    RenderTexture activeRenderTexture = RenderTexture.active;
    RenderTexture.active = cam.targetTexture;

    cam.Render();

    Texture2D image = new Texture2D(cam.targetTexture.width, cam.targetTexture.height);
    image.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
    image.Apply();

    RenderTexture.active = activeRenderTexture;
    cam.targetTexture = cameraTargetTexture;

    byte[] bytes = image.EncodeToPNG();
    Destroy(image);

    var filename = cam.name.ToLower() + "-" + iterationCount;

    File.WriteAllBytes(folder + filename + ".png", bytes);
  }
}
