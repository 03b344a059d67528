/*
 * Drives the main camera through a fixed race pose, eased one-second transitions between the
 * playground start and building views, and a follow mode that tracks target from behind during
 * play. It is a lazily created singleton, and InitMainCamera must run before any method that moves
 * the camera. The transitions snap to exact poses at the end, toggle culling-mask layers and hand
 * control to GameManager. OnLateUpdate and ShakeCamera share parkourStartPos and the shake flag,
 * which pauses following while a shake runs.
 */
using UnityEngine;
using System.Collections;

public class CameraController {

    private static CameraController instance = null;

    private CameraController() {
        // Field initializers have already run, so this is the degrees between the two playground
        // rotations; used as degrees per second, it makes RotateTowards finish the turn in about
        // one second.
        angle = Quaternion.Angle(playgroundStartAng, playgroundBuildingAng);
    }

    public static CameraController Instance {
        get {
            if (instance == null) {
                instance = new CameraController();
            }
            return instance;
        }
    }

    public void InitMainCamera() {
        // Must be called first: the other camera methods use cameraTransform and camera without
        // null checks.
        cameraTransform = Camera.main.transform;
        camera = Camera.main;
    }

    public Camera MainCamera {
        get { return camera; }
    }

    public void OnResetRace() {
        shake = false;
        cameraTransform.transform.position = new Vector3(3f, 1.5f, 3f);
        cameraTransform.transform.eulerAngles = new Vector3(12f ,225f, 0f);
    }

    public IEnumerator StartToBuildingCamera() {
        float moveTime = 1f;
        while (moveTime > 0f) {
            moveTime -= Time.deltaTime;
            // A speed of 27.5 units per second matches the start-to-building distance of about
            // 27.51, so the move takes roughly the loop's one second.
            cameraTransform.transform.position = Vector3.MoveTowards(cameraTransform.transform.position, playgroundBuildingPos, 55 * 0.5f * Time.deltaTime);
            cameraTransform.transform.rotation = Quaternion.RotateTowards(cameraTransform.transform.rotation, playgroundBuildingAng, angle * Time.deltaTime);
            yield return null;
        }
        // Snap to the exact pose, since the timed loop can stop slightly short.
        cameraTransform.transform.position = playgroundBuildingPos;
        cameraTransform.transform.rotation = playgroundBuildingAng;
        camera.cullingMask |= 1 << LayerMask.NameToLayer("PlaygroundUI");
        GameManager.Instance.SwitchWrapper(GuiFrameID.PlaygroundFrameWrapper);
        //摆放UI到点击按钮后再出现
        GameManager.Instance.PlaygroundCtrl.StartMovingRole();
    }

    public IEnumerator BuildingToStartCamera(GameObject model, Vector3 initScale) {
        camera.cullingMask &= ~(1 << LayerMask.NameToLayer("PlaygroundUI"));
        // Using the initial offsets as per-second speeds returns model position and scale in about
        // one second; if the model is already at the origin, the loop is skipped.
        float distance = Vector3.Distance(model.transform.position, Vector3.zero);
        float scale = Vector3.Distance(model.transform.localScale, initScale);
        // Ends only at exactly zero distance, which MoveTowards reaches once a frame's step covers
        // the remaining distance.
        while (Vector3.Distance(model.transform.position, Vector3.zero) > 0f) {
            model.transform.position = Vector3.MoveTowards(model.transform.position,Vector3.zero, distance * Time.deltaTime);
            model.transform.localScale = Vector3.MoveTowards(model.transform.localScale, initScale, scale * Time.deltaTime);
            yield return null;
        }
        model.transform.position = Vector3.zero;
        model.transform.localScale = initScale;
        float moveTime = 1f;
        while (moveTime > 0f) {
            moveTime -= Time.deltaTime;
            cameraTransform.transform.position = Vector3.MoveTowards(cameraTransform.transform.position, playgroundStartPos, 55 * 0.5f * Time.deltaTime);
            cameraTransform.transform.rotation = Quaternion.RotateTowards(cameraTransform.transform.rotation, playgroundStartAng, angle * Time.deltaTime);
            yield return null;
        }
        cameraTransform.transform.position = playgroundStartPos;
        cameraTransform.transform.rotation = playgroundStartAng;
        camera.cullingMask |= 1 << LayerMask.NameToLayer("Player");
        camera.cullingMask |= 1 << LayerMask.NameToLayer("Equip");
        GameManager.Instance.SwitchRole();
        GameManager.Instance.PlayerCtrl.ChangePlayerStatus(AniStatus.FlyIn, false);
        //摆放UI在开始动画后出现
        GameManager.Instance.SwitchWrapper(GuiFrameID.Null);
    }

    public void OnLateUpdate(bool isPlaying) {
        // Following pauses during a shake and starts only once the target reaches z >= 0.
        if (target != null && isPlaying && !shake) {
            if (target.position.z >= 0f) {
                parkourStartPos.x = Mathf.Lerp(parkourStartPos.x, target.position.x,5 * Time.deltaTime);
                // x eases toward the target while z stays locked; distance is negative, so the
                // camera sits 5.5 units behind.
                parkourStartPos.z = target.position.z + distance;
                //如果当前处于飞行状态，那么修正摄像机的Y轴位置
                if (GameManager.Instance.PlayerCtrl && GameManager.Instance.PlayerCtrl.TimeFly > 0f) {
                    // While flying, the camera's height above the target is clamped between 1.75
                    // and height: with the target at y 10 and the camera at y 11, the gap is 1, so
                    // y becomes 11.75; a gap between the limits keeps the current y.
                    if (cameraTransform.transform.position.y - target.position.y <= 1.75f) {
                        parkourStartPos.y = target.position.y + 1.75f;
                    }
                    else if (cameraTransform.transform.position.y - target.position.y >= height) {
                        parkourStartPos.y = target.position.y + height;
                    }
                    else {
                        parkourStartPos.y = cameraTransform.transform.position.y;
                    }
                }
                //如果不是飞行，那么Y轴赋值为原始位置
                else {
                    parkourStartPos.y = Mathf.Lerp(parkourStartPos.y, target.position.y + height, 5 * Time.deltaTime);
                }
                cameraTransform.transform.position = parkourStartPos;
            }
        }
    }
    public void OnReset() {
        shake = false;
        parkourStartPos.x = 0f;
        parkourStartPos.y = height;
        parkourStartPos.z = distance;
        cameraTransform.transform.position = parkourStartPos;
        cameraTransform.transform.eulerAngles = parkourStartAng;
    }

    public IEnumerator ShakeCamera() {
        // The shake flag stops OnLateUpdate from overwriting the jittered position; target must
        // not be null.
        shake = true;
        float count = 0f;
        Vector3 pos = Vector3.zero;
        // Runs about 0.2 seconds of smoothed frame time, offsetting x and y randomly by up to 0.05
        // around the follow position.
        while (count <= 0.2f) {
            count += 1 * Time.smoothDeltaTime;
            pos.x = target.position.x + Random.Range(-0.05f, 0.05f);
            pos.y = target.position.y + height + Random.Range(-0.05f, 0.05f);
            pos.z = target.position.z + distance;
            cameraTransform.transform.position = pos;
            yield return 0;
        }
        // Puts the follow position directly on the target, so following resumes without easing
        // from the shaken spot.
        parkourStartPos.x = target.position.x;
        parkourStartPos.y = target.position.y + height;
        parkourStartPos.z = target.position.z + distance;
        cameraTransform.transform.position = parkourStartPos;
        cameraTransform.transform.eulerAngles = parkourStartAng;
        shake = false;
    }

    public GameObject InitGrowUpPetCamera() {
        // Returns a new instance of the prefab, owned by the caller, or null if the asset is
        // missing; the next two methods do the same for other prefabs.
        UnityEngine.Object camera = Resources.Load("Camera/GrowUpPetCamera");
        if (camera) {
            return GameObject.Instantiate(camera) as GameObject;
        }
        return null;
    }

    public GameObject InitGrowUpRoleCamera() {
        UnityEngine.Object camera = Resources.Load("Camera/GrowUpRoleCamera");
        if (camera) {
            return GameObject.Instantiate(camera) as GameObject;
        }
        return null;
    }

    public GameObject InitResultRoleCamera() {
        UnityEngine.Object camera = Resources.Load("Camera/ResultRoleCamera");
        if (camera) {
            return GameObject.Instantiate(camera) as GameObject;
        }
        return null;
    }

    public void AdjustCamera() {
        // Sets an absolute y equal to height, not an offset from the target.
        cameraTransform.position = new Vector3(cameraTransform.position.x, height, cameraTransform.position.z);
    }

    public Transform target;
    private bool shake;
    private float angle;
    private Camera camera;
    private Transform cameraTransform;
    private float distance = -5.5f;
    private float height = 3f;
    private Vector3 parkourStartPos = new Vector3(0f, 3f, -5.5f);
    private Vector3 parkourStartAng = new Vector3(5f, 0f, 0f);

    private Vector3 playgroundStartPos = new Vector3(-0.7f, 2.5f, -52f);
    private Quaternion playgroundStartAng = Quaternion.Euler(-1.8f, 2.9f, 0f);
    private Vector3 playgroundBuildingPos = new Vector3(0f, 30f, -52f);
    private Quaternion playgroundBuildingAng = Quaternion.Euler(45, 0f, 0f);
}
