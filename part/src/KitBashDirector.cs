/*
 * Builds a random character at startup. Each press of R repositions the cameras, then captures
 * screenshotCount rounds of images, rebuilding the character before each round. It relies on a
 * KitBasher and a RuntimeScreenshot on the same object. Awake gathers those components and the
 * four cameras, and Start spawns the first character.
 */
using System.Collections.Generic;
using UnityEngine;

public class KitBashDirector : MonoBehaviour
{
  [SerializeField] private float offsetY = 0.6f;
  [SerializeField] private int screenshotCount = 1;

  [SerializeField] private Camera cameraProfile;
  [SerializeField] private Camera cameraFront;
  [SerializeField] private Camera cameraTop;
  [SerializeField] private Camera cameraAction;

  private KitBasher kitBasher;
  private RuntimeScreenshot runtimeScreenshot;

  private List<Camera> cameras;
  private float cameraTopY;

  private void Awake()
  {
    InitAttachedComponentRefs();
    InitCameras();
  }

  private void Start()
  {
    PrepareCharacter();
  }

  private void Update()
  {
    if (Input.GetKeyDown("r"))
    {
      UpdateCameraPositions();
      TakeScreenshots();
    }
  }

  private void InitAttachedComponentRefs()
  {
    kitBasher = GetComponent<KitBasher>();
    runtimeScreenshot = GetComponent<RuntimeScreenshot>();
  }

  private void InitCameras()
  {
    cameras = new List<Camera>
    {
      cameraProfile,
      cameraFront,
      cameraTop,
      cameraAction
    };
    // The top camera's starting height is stored once, so repeated R presses keep it at that
    // height plus offsetY instead of climbing further each time.
    cameraTopY = cameraTop.transform.position.y;
  }

  private void PrepareCharacter()
  {
    // The character is spawned with this object at the world origin, and only afterwards is it
    // raised to offsetY.
    gameObject.transform.position = Vector3.zero;

    kitBasher.SpawnCharacter();

    gameObject.transform.position = new Vector3(0f, offsetY, 0f);
  }

  private void TakeScreenshots()
  {
    // Every round gets a fresh random assembly. SnapMultiple advances the file counter once per
    // round, so all cameras in a round share one number.
    for (int i = 0; i < screenshotCount; i++)
    {
      PrepareCharacter();
      runtimeScreenshot.SnapMultiple(cameras);
    }
  }

  /// <summary>
  /// Profile and front cameras are set to offsetY in height, while the top camera sits offsetY
  /// above its starting height.
  /// </summary>
  private void UpdateCameraPositions()
  {
    cameraProfile.transform.position = new Vector3(cameraProfile.transform.position.x, offsetY, cameraProfile.transform.position.z);
    cameraFront.transform.position = new Vector3(cameraFront.transform.position.x, offsetY, cameraFront.transform.position.z);
    cameraTop.transform.position = new Vector3(cameraTop.transform.position.x, cameraTopY + offsetY, cameraTop.transform.position.z);
  }
}
