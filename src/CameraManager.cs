/*
 * Singleton controller that shakes, pans and blurs the camera it sits on. Update runs a two-state
 * machine. While Shaking, it jitters the local position around the spot where the shake began and
 * skips panning. While Idle, it counts time since the last shake and eases x toward a pan target.
 * Blur uses a second camera whose near plane becomes the main camera's far plane.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

#pragma warning disable 108
[System.Serializable]
public class BlurData
{
    public float m_blurSize;
}

public class CameraManager : MonoBehaviour
{
    BlurOptimized m_blur;
    BlurData m_blurEnd;
    BlurData m_blurStart;
    Coroutine m_blurRoutine;

    public Transform m_paratrooper;
    public float shkAmt;
    public float lpSpd;
    public float DecAmt;
    public float minTimeBetweenShakes;
    public Vector3 m_standard = new Vector3(0, 0, 0);

    public bool m_isPanEnabled = false;
    public float m_panRate = 1.0f;

    private float directionChangeRate = 0;
    private float timeSinceDirChange = 0;

    private float shakeAmount = 0;
    private float lerpSpeed = 0;
    private float decreaseFactor = 0;

    private float timeSinceShake = 0;
    private float timeShaking = 0;
    private float currentShake = 0;

    private Vector3 initCamPos = new Vector3(0, 0, 0);
    private Vector3 destination = new Vector3(0, 0, 0);

    CameraState state;

    private SurvivorBookGrayscale m_survivorBookGrayscale;

    private enum CameraState
    {
        Idle,
        Shaking
    }

    private static CameraManager _instance;
    public static CameraManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // The lazy lookup lets callers reach the manager before its Awake has run.
                _instance = GameObject.FindObjectOfType<CameraManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this;
            Initialize();
        }
        else if (this != _instance)
        {
            // Any later manager destroys its own GameObject, and the first one stays.
            Destroy(gameObject);
        }
    }

    void Initialize()
    {
        if (m_blurCamera)
        {
            // The blur camera starts hidden and does not clear, so when enabled it draws over what
            // the main camera left; blur size ramps from 0 to 6.
            m_blurCamera.clearFlags = CameraClearFlags.Nothing;
            m_blurCamera.gameObject.SetActive(false);
            m_blur = m_blurCamera.GetComponent<BlurOptimized>();
            m_blurStart = new BlurData();
            m_blurStart.m_blurSize = 0.0f;
            m_blurEnd = new BlurData();
            m_blurEnd.m_blurSize = 6.0f;
        }

        if (m_survivorBookGrayscale == null)
        {
            m_survivorBookGrayscale = GetComponent<SurvivorBookGrayscale>();
        }

        if (m_survivorBookGrayscale)
        {
            if (TransistionEditor.Instance.IsIPad)
            {
                m_survivorBookGrayscale.yMin = 0.2f;
                m_survivorBookGrayscale.yMax = 0.9f;
            }
            else
            {
                m_survivorBookGrayscale.yMin = 0.2f;
                m_survivorBookGrayscale.yMax = 0.9f;
            }

            SetGrayscaleActive(false);
        }
    }

    public Vector3 GetParatrooperPosition()
    {
        if (m_paratrooper != null)
        {
            return m_paratrooper.position;
        }
        else
        {
            return new Vector3(0, 10, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case CameraState.Idle:
                // This timer only grows while idle, and ShakeCamera compares it with
                // minTimeBetweenShakes.
                timeSinceShake += Time.deltaTime;
                break;

            case CameraState.Shaking:
                if (currentShake > 0)
                {
                    timeShaking += Time.deltaTime;
                    timeSinceDirChange += Time.deltaTime;

                    // A new random target is picked every directionChangeRate seconds, with its
                    // vertical part flattened and the current z kept.
                    if (timeSinceDirChange >= directionChangeRate)
                    {
                        timeSinceDirChange = 0;

                        destination = Random.insideUnitSphere * shakeAmount;
                        destination = new Vector3(destination.x, destination.y * 0.25f, transform.localPosition.z);
                    }

                    // Lerp clamps t at 1, so after 1/lerpSpeed seconds the camera sits on the
                    // target. With the destroyed-barrier call (0.8, 0.6, 1.2, 0.08), the shake
                    // lasts about 0.67 s, t only reaches about 0.4, and the target moves every
                    // 0.08 s.
                    transform.localPosition = Vector3.Lerp(initCamPos, destination, lerpSpeed * timeShaking) /* time based */;

                    // The shake decays on unscaled time, so its length ignores Time.timeScale,
                    // while the lerp progress does not.
                    currentShake -= Time.unscaledDeltaTime * decreaseFactor;
                }
                else
                {
                    SetCameraState(CameraState.Idle);
                }
                // Returning here skips panning for the whole shake.
                return;
        }

        if (m_isPanEnabled && m_isPanning)
        {
            Vector3 movement = m_target - transform.localPosition;
            movement.y = 0.0f;
            movement.z = 0.0f;

            // Each frame moves a fixed share of the remaining x gap, so the motion eases out; a
            // gap of 10 at rate 1 with a 0.02 s frame moves 0.2.
            transform.localPosition += movement * Time.deltaTime * m_panRate;

            // The easing never lands exactly, so the camera snaps to the target within 0.01 and
            // stops panning.
            if (Mathf.Abs(transform.localPosition.x - m_target.x) <= 0.01f)
            {
                transform.localPosition = new Vector3(m_target.x, transform.localPosition.y, transform.localPosition.z);
                m_isPanning = false;
            }
        }
    }

    public Vector3 m_target;
    bool m_isPanning;

    [ContextMenu("PanTo")]
    public void PanTo()
    {
        m_target = ZombieManager.Instance.BossLocation;
        m_isPanning = true;
    }

    [ContextMenu("Reset")]
    public void Reset()
    {
        m_target = m_standard;
        m_isPanning = true;
    }

    public Camera m_blurCamera;

    public void BlurOn(float a_transitionTime)
    {
        if (Camera.main == null)
            return;

        // The main camera now clears only depth and renders at depth 0, and its far plane shrinks
        // to the blur camera's near plane so the two cameras split the depth range.
        Camera.main.clearFlags = CameraClearFlags.Depth;
        Camera.main.depth = 0;

        if (m_blurCamera != null)
        {
            Camera.main.farClipPlane = m_blurCamera.nearClipPlane;
            m_blurCamera.orthographicSize = Camera.main.orthographicSize;
            m_blurCamera.gameObject.SetActive(true);
            m_blurRoutine = StartCoroutine(Blur(a_transitionTime));
        }
    }

    public void BlurOff(float a_transitionTime)
    {
        if (Camera.main == null)
            return;

        Camera.main.clearFlags = CameraClearFlags.Skybox;
        // Restores skybox clearing, depth -1, and the blur camera's far plane as the main camera's
        // far limit.
        Camera.main.depth = -1;

        if (m_blurCamera != null)
        {
            Camera.main.farClipPlane = m_blurCamera.farClipPlane;
            m_blurCamera.gameObject.SetActive(false);
            if (m_blurRoutine != null)
            {
                StopCoroutine(m_blurRoutine);
                m_blurRoutine = null;
            }
        }
    }

    IEnumerator Blur(float a_transitionTime)
    {
        float current = 0.0f;
        // A zero or negative time skips the loop and jumps straight to the full blur, which needs
        // m_blur set in Initialize.
        float endTime = Mathf.Max(0.0f, a_transitionTime);
        m_blur.blurSize = m_blurStart.m_blurSize;
        while (current < endTime)
        {
            float t = Mathf.Clamp01(current / a_transitionTime);
            m_blur.blurSize = Mathf.Lerp(m_blurStart.m_blurSize, m_blurEnd.m_blurSize, t);
            current += Time.deltaTime;
            yield return null;
        }
        m_blur.blurSize = m_blurEnd.m_blurSize;
    }

    public bool IsBlurred()
    {
        return m_blurCamera != null && m_blurCamera.gameObject.activeSelf;
    }

    public void ShakeCamera(float shakeAmt, float camMoveSpd, float decreaseFact, float dirChangeRate)
    {
        // A call during a running shake is ignored: timeSinceShake is zeroed when a shake starts
        // and only grows in Idle, so with a non-negative minimum no shake can restart another.
        if (timeSinceShake > minTimeBetweenShakes)
        {
            shakeAmount = shakeAmt;
            lerpSpeed = camMoveSpd;
            decreaseFactor = decreaseFact;
            directionChangeRate = dirChangeRate;

            SetCameraState(CameraState.Shaking);
        }
    }

    public void StopCameraShake()
    {
        SetCameraState(CameraState.Idle);
    }

    void SetCameraState(CameraState _state)
    {
        state = _state;

        switch (state)
        {
            case CameraState.Idle:
                currentShake = 0f;
                // While panning, the pan owns x, so only y is restored.
                if (!m_isPanning)
                {
                    transform.localPosition = initCamPos;
                }
                else
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, initCamPos.y, transform.localPosition.z);
                }
                break;

            case CameraState.Shaking:
                // The position at the start of the shake becomes the home that every jitter lerps
                // from and that Idle returns to.
                initCamPos = transform.localPosition;
                timeShaking = 0f;
                timeSinceShake = 0f;

                destination = Random.insideUnitSphere * shakeAmount;
                destination = new Vector3(destination.x, destination.y * 0.3f, transform.localPosition.z);

                currentShake = shakeAmount;
                break;
        }
    }

    public void SetGrayscaleActive(bool a_enabled)
    {
        m_survivorBookGrayscale.enabled = a_enabled;
    }

    public void SetSurvivorRankUpgradeActive(bool enabled)
    {
        if (m_blurCamera)
        {
            // This toggles the camera component, not its GameObject, so IsBlurred still reports
            // true.
            m_blurCamera.enabled = enabled;
        }
    }
}
