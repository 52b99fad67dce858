/*
 * Keeps an orthographic camera framed on two player objects found by name and zooms it by their
 * distance. When cameraMove is set, Update centres the camera on the players' vertical midpoint,
 * and in boss mode the horizontal midpoint too, within the inspector limits. It then recomputes
 * the visible world rectangle and pushes either player back inside it. CameraToPlayer runs every
 * frame whatever cameraMove is, gated by the static CameraToPlayerActive flag that all instances
 * share.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public static bool CameraToPlayerActive = true;

    private Transform playerGunner;
    private Transform playerCollector;

    /// <summary>
    /// false : 마우스 이벤트에 의해 카메라가 이동하니다.
    /// true : 플레이어에 의해 카메라가 이동합니다.
    /// </summary>
    public bool cameraMove;
    public float yMoveMax = 4.5f;
    public float yMoveMin;
    public float xMoveMax = 4.5f;
    public float xMoveMin;

    public bool bossCamera;

    /// <summary>
    /// Visible world area in the same units as transform positions, refreshed by
    /// currentCameraViewPort just before the players are clamped.
    /// </summary>
    private Rect cameraViewPort = new Rect();

    // Use this for initialization
    void Start()
    {
        // Update reads these references without a null check, so both objects must exist when
        // Start runs.
        playerGunner = GameObject.Find("T1gunner").transform;
        playerCollector = GameObject.Find("T1collector").transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (cameraMove == true)
        {
            Vector3 cPos = transform.position;

            float maxY = Mathf.Max(playerGunner.position.y, playerCollector.position.y);
            float minY = Mathf.Min(playerGunner.position.y, playerCollector.position.y);

            if (bossCamera)
            {
                float maxX = Mathf.Max(playerGunner.position.x, playerCollector.position.x);
                float minX = Mathf.Min(playerGunner.position.x, playerCollector.position.x);

                // Without bossCamera the x position is left as it was, so only boss scenes follow
                // the players horizontally.
                cPos.x = Mathf.Clamp((maxX + minX) * 0.5f, xMoveMin, xMoveMax);
            }

            float _y = (maxY + minY) * 0.5f;

            cPos.y = Mathf.Clamp(_y, yMoveMin, yMoveMax);
            cPos.z = -3;
            transform.position = cPos;

            // The rectangle is taken after the move, so clamping uses this frame's camera
            // position. Zoom changes from CameraToPlayer only affect it next frame.
            currentCameraViewPort();

            // These copies are clamped and written back for both players even when only one
            // crossed an edge. The other's coordinate stays the same because Min or Max leaves an
            // inside value alone.
            Vector3 playerGunnerPos = playerGunner.position;
            Vector3 playerCollectorPos = playerCollector.position;
            if (playerGunner.position.x > cameraViewPort.xMax ||
                playerCollector.position.x > cameraViewPort.xMax)
            {
                playerGunnerPos.x = Mathf.Min(playerGunnerPos.x, cameraViewPort.xMax);
                playerCollectorPos.x = Mathf.Min(playerCollectorPos.x, cameraViewPort.xMax);

                playerGunner.position = playerGunnerPos;
                playerCollector.position = playerCollectorPos;

                Debug.Log("Player가 X축 우측 화면을 벗어남");
            }

            if (playerGunner.position.x < cameraViewPort.xMin ||
                playerCollector.position.x < cameraViewPort.xMin)
            {
                playerGunnerPos.x = Mathf.Max(playerGunnerPos.x, cameraViewPort.xMin);
                playerCollectorPos.x = Mathf.Max(playerCollectorPos.x, cameraViewPort.xMin);

                playerGunner.position = playerGunnerPos;
                playerCollector.position = playerCollectorPos;

                Debug.Log("Player가 X축 좌측 화면을 벗어남");
            }

            if (playerGunner.position.y > cameraViewPort.yMax ||
                playerCollector.position.y > cameraViewPort.yMax)
            {
                playerGunnerPos.y = Mathf.Min(playerGunnerPos.y, cameraViewPort.yMax);
                playerCollectorPos.y = Mathf.Min(playerCollectorPos.y, cameraViewPort.yMax);

                playerGunner.position = playerGunnerPos;
                playerCollector.position = playerCollectorPos;

                Debug.Log("Player가 Y축 위 화면을 벗어남");
            }

            if (playerGunner.position.y < cameraViewPort.yMin ||
                playerCollector.position.y < cameraViewPort.yMin)
            {
                playerGunnerPos.y = Mathf.Max(playerGunnerPos.y, cameraViewPort.yMin);
                playerCollectorPos.y = Mathf.Max(playerCollectorPos.y, cameraViewPort.yMin);

                playerGunner.position = playerGunnerPos;
                playerCollector.position = playerCollectorPos;

                Debug.Log("Player가 Y축 아래 화면을 벗어남");
            }
        }
        CameraToPlayer();
    }

    void currentCameraViewPort()
    {
        // Orthographic size is half the visible height. With size 5 and a 16:9 aspect, the view is
        // 10 high and about 17.8 wide.
        float camheight = 2f * GetComponent<Camera>().orthographicSize; // height 구하기
        float width = camheight * GetComponent<Camera>().aspect;    // width 구하기

        // x and y are the bottom-left corner, half a width and half a height from the camera
        // centre.
        cameraViewPort.x = gameObject.transform.position.x - (width * 0.5f);    // x, y 값 구하기
        cameraViewPort.width = width;
        cameraViewPort.y = gameObject.transform.position.y - (camheight * 0.5f);
        cameraViewPort.height = camheight;
    }

    /// <summary>
    /// true 일때 새로운 카메라 이동작동
    /// </summary>
    public void CameraToPlayer()
    {
        if (playerCollector != null && playerGunner != null)
        {
            if (CameraToPlayerActive)
            {
                // Between 4 and 11 the size is set directly. At distance 7.5 it is 4.7 + 0.08 ×
                // 3.5 = 4.98, and just under 11 it nears 5.26.
                float distance = Vector3.Distance(playerCollector.position, playerGunner.position);

                // Closer than 4, the zoom eases in by 0.008 per frame down to 4.7. From 11 up, it
                // eases out the same way until it passes 5.4.
                if (distance <= 4)
                {
                    if (Camera.main.orthographicSize > 4.7f) Camera.main.orthographicSize -= 0.008f;
                }
                else if (distance >= 11)
                {
                    if (Camera.main.orthographicSize < 5.4f) Camera.main.orthographicSize += 0.008f;
                }
                else Camera.main.orthographicSize = 4.7f + 0.08f * (distance - 4);
            }

        }
    }
}
