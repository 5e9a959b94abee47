/*
 * Drives the action screen. On enable it selects the first weapon, plays its prepare clip and
 * hooks the action, weapon-switch and map buttons plus the touchpad. Each frame Update toggles the
 * rewarded-video button by missing health and runs the attack timer. While the action button is
 * held, ProcessAttack fires an attack every m_attackDelay seconds and shows the countdown on the
 * progress bar. A tap on the touchpad casts a ray from the tap: objects on layer 10 are attacked
 * and the player turns toward them in LateUpdate, and any ISelectable within m_selectDistance is
 * selected. OnShowVideo plays an ad and heals 25 percent when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Advertising.Enums;
using Game.AdSDK;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;



namespace Raft
{
    /// <summary>
    /// управление экшн экраном
    /// </summary>
    public class UIController : MonoBehaviour
    {
        /// <summary>
        /// Legacy Animation component for the weapon clips; its isPlaying flag also blocks new
        /// attacks until the current clip ends.
        /// </summary>
        [SerializeField] private Animation m_animation;
        /// <summary>
        /// Set by LookAtWithTimeout for m_attackDelay seconds; while set, LateUpdate turns
        /// playerLookHorizontal toward targetObj.
        /// </summary>
        private bool lookAtTarget;
        private GameObject targetObj;

        [SerializeField] private UICircleProgressBar m_aimProgressbar;
        [SerializeField] private Button m_actionButton;
        /// <summary>
        /// Seconds between held-button attacks, also the progress bar maximum and the length of the
        /// look-at turn after a tap attack.
        /// </summary>
        [SerializeField] private float m_attackDelay = 1f;
        [SerializeField] private Button m_changeWeaponButton;
        [SerializeField] private Button m_openMapButton;
        [SerializeField] private Button m_showVideoButton;

        [SerializeField] private Waves m_waves;
        [SerializeField] private GameObject uiPanel;

        [SerializeField] private UITouchpad m_touchpad;

        [SerializeField, Reorderable] private WeaponContainer m_weaponContainer;
        [SerializeField] private Movement m_playerMovement;
        /// <summary>
        /// A tapped ISelectable is selected only when the hit is strictly closer than this.
        /// </summary>
        [SerializeField] private float m_selectDistance = 2f;

        [SerializeField] private Transform playerLookHorizontal;
        [SerializeField] private Transform playerLookVertical;
        [SerializeField] private Movement playerMovement;

        /// <summary>
        /// Attack countdown shared by ProcessAttack, both FireAttackAnimation overloads and
        /// SelectRaycast, which only attacks when it is at or below zero.
        /// </summary>
        private float m_attackTimeout;
        private bool m_attack;

        private void OnEnable()
        {
            var weapon = m_weaponContainer.ChangeWeapon(0);
            if (weapon != null)
            {
                // The prepare clip is played through SafePlayAnimation, so a weapon whose clip is
                // not on m_animation plays nothing.
                var prepareAnimation = m_weaponContainer.GetCuttentWeapon().PrepareAnimation;
                SafePlayAnimation(m_animation, prepareAnimation);
            }

            if (m_actionButton)
            {
                // The held state from these two entries is what ProcessAttack reads; without an
                // EventTrigger component on the button nothing is added.
                AddButtonPointerEventListener(m_actionButton, EventTriggerType.PointerDown, OnActionButtonPointerDown);
                AddButtonPointerEventListener(m_actionButton, EventTriggerType.PointerUp, OnActionButtonPointerUp);
            }

            if (m_changeWeaponButton)
            {
                m_changeWeaponButton.onClick.AddListener(OnChangeWeaponClick);
            }

            if (m_touchpad)
            {
                // Touchpad pointer-downs reach OnScreenTouch, which turns taps into world
                // raycasts.
                m_touchpad.ListenTouchAction(OnScreenTouch);
            }

            if (m_openMapButton)
            {
                m_openMapButton.onClick.AddListener(OnGenerateArea);
            }
        }

        /// <summary>
        /// generation map
        /// </summary>
        private void OnGenerateArea()
        {
            if (m_waves != null)
            {
                m_waves.Generate();
            }
        }

        private void OnDisable()
        {
            if (m_actionButton)
            {
                var trigger = m_actionButton.GetComponent<EventTrigger>();
                if (trigger != null)
                {
                    // The whole trigger list is cleared, including any entries added elsewhere, so
                    // the next OnEnable starts again from exactly the two entries it adds.
                    trigger.triggers.Clear();
                }
            }

            if (m_changeWeaponButton)
            {
                m_changeWeaponButton.onClick.RemoveListener(OnChangeWeaponClick);
            }

            if (m_touchpad)
            {
                m_touchpad.UnlistenTouchAction(OnScreenTouch);
            }

            if (m_openMapButton)
            {
                m_openMapButton.onClick.RemoveListener(OnGenerateArea);
            }

        }

        private void Update()
        {
            SwitchShowVideoButtonState();

            ProcessAttack();
        }

        /// <summary>
        /// Trace with delay 1 and the countdown at 0: the first held frame only counts down to
        /// -deltaTime, the next frame fires and sets 1, and later frames count back below zero,
        /// restoring speed. If the button is still held, the frame after that fires again. After
        /// release the countdown stays slightly negative, so a new press fires on its first frame.
        /// </summary>
        private void ProcessAttack()
        {
            if (m_attack || m_attackTimeout > 0f)
            {
                if (m_attackTimeout < 0f)
                {
                    FireAttackAnimation();
                    // The delay restarts even when FireAttackAnimation did nothing because a clip
                    // was still playing.
                    m_attackTimeout = m_attackDelay;
                    m_aimProgressbar.SetMax(m_attackDelay);

                    //movement stop on attack
                    m_playerMovement.SlowDown();
                }
                else
                {
                    m_attackTimeout -= Time.deltaTime;
                    // The bar shrinks from full to empty because SetMax was given the same delay
                    // the countdown starts from.
                    m_aimProgressbar.SetProgress(m_attackTimeout);

                    // Crossing below zero is the only place normal speed is restored after
                    // SlowDown.
                    if (m_attackTimeout < 0f)
                    {
                        //movement movement on attack end
                        m_playerMovement.SetNormalSpeed();
                    }
                }
            }
            else if (m_attackTimeout > 0f)
            {
                m_attackTimeout -= Time.deltaTime;
            }
        }

        /// <summary>
        /// switch state for show video button
        /// </summary>
        private void SwitchShowVideoButtonState()
        {

            var playerController = GameController.Instance.PlayerController;
            if (playerController != null)
            {
                var healthMax = playerController.GetHealthMax();
                var healthCurrent = playerController.GetCurrentHealth();

                //percentage of hp missing for show btn
                var needHealthValue = ((healthMax / 100) * 25);
                // Example: with a maximum of 200, needHealthValue is 50, so the button shows only
                // below 150, that is under 75 percent health.
                var showButton = healthCurrent < (healthMax - needHealthValue);

                if (AdSDKController.Instance != null)
                {
                    // Ad readiness is combined only when the SDK instance exists; without it the
                    // button shows on health alone.
                    showButton &= AdSDKController.Instance.IsVideoReady();
                }

                m_showVideoButton.gameObject.SetActive(showButton);
            }
            else
            {
                // The button is hidden and the error is logged every frame for as long as no
                // PlayerController exists.
                m_showVideoButton.gameObject.SetActive(false);
                Debug.LogError("PlayerController is null!");
            }
        }

        private void LateUpdate()
        {
            // A target picked up by the same tap is gone, and the turn stops.
            if (lookAtTarget && targetObj != null)
            {
                // Slerp with factor deltaTime × 6 covers about 10 percent of the remaining angle
                // per frame at 60 fps, so the turn eases out.
                float speed = 6;

                // Y is zeroed so the body only yaws toward the target.
                Vector3 targetDir = new Vector3(targetObj.transform.position.x - playerLookHorizontal.position.x, 0.0f, targetObj.transform.position.z - playerLookHorizontal.position.z);
                playerLookHorizontal.transform.rotation = Quaternion.Slerp(playerLookHorizontal.rotation, Quaternion.LookRotation(targetDir), Time.deltaTime * speed);
            }
        }


        #region event button handler

        private void OnActionButtonPointerDown(BaseEventData eventData)
        {
            m_attack = true;
        }

        private void OnActionButtonPointerUp(BaseEventData eventData)
        {
            m_attack = false;
        }

        private void OnScreenTouch(PointerEventData eventData)
        {
            // A squared distance under 0.5 means press and current position are less than about
            // 0.71 pixels apart, so drags are not treated as taps.
            if ((eventData.pressPosition - eventData.position).sqrMagnitude < 0.5f)
            {
                SelectRaycast(eventData.position);
            }
        }

        private void OnChangeWeaponClick()
        {
            // NextWeapon's result is played with Animation.Play directly, without the
            // SafePlayAnimation name check.
            var weapon = m_weaponContainer.NextWeapon();
            if (weapon != null)
            {
                var prepareAnimation = weapon.PrepareAnimation;
                m_animation.Play(prepareAnimation);
            }
        }

        /// <summary>
        /// open and close panel for map
        /// </summary>
        private void OpenCloseMap()
        {
            if (uiPanel != null)
            {
                // Toggles the panel between shown and hidden based on its own active flag.
                var isActive = uiPanel.activeSelf;
                uiPanel.SetActive(!isActive);
            }
        }

        private void OnShowVideo()
        {
            //show video for HP recovery
            Debug.Log("Unity : Ad : OnSHowVideo");
            if (AdSDKController.Instance != null)
            {
                Debug.Log("Unity : Ad : Instance ");
                AnalyticsEvent.AdStart(true, "HP Recover : ShowVideo start");
                // The callback heals 25 percent only for Result.Finished; the final analytics
                // event and log run for every result, including Finished.
                AdSDKController.Instance.ShowVideo(result =>
                {
                    if (result == Result.Finished)
                    {
                        AnalyticsEvent.AdStart(true, "HP Recover : ShowVideo SUCCESS");
                        //Reward video 25% HP
                        var playerController = GameController.Instance.PlayerController;
                        if (playerController != null)
                        {
                            playerController.HealPercent(25);
                        }
                    }

                    AnalyticsEvent.AdStart(true, "HP Recover : ShowVideo -- " + result);
                    Debug.Log("Unity : Ad : " + result);
                });
            }


        }
        #endregion



        #region attack

        /// <summary>
        /// Attacks whatever lies at the screen centre, but only when no clip is playing; the
        /// countdown is set to the full delay here and again by ProcessAttack.
        /// </summary>
        private void FireAttackAnimation()
        {
            if (!m_animation.isPlaying)
            {
                var attackAnimation = m_weaponContainer.GetCuttentWeapon().AttackAnimation;
                SafePlayAnimation(m_animation, attackAnimation);
                AttackRaycast();
                m_attackTimeout = m_attackDelay;
            }
        }

        /// <summary>
        /// Uses the hit from the tap instead of casting a new ray from the screen centre.
        /// </summary>
        private void FireAttackAnimation(RaycastHit hit)
        {
            if (!m_animation.isPlaying)
            {
                var attackAnimation = m_weaponContainer.GetCuttentWeapon().AttackAnimation;
                SafePlayAnimation(m_animation, attackAnimation);
                AttackRaycast(hit);
                m_attackTimeout = m_attackDelay;
            }
        }

        private void AttackRaycast()
        {
            //find center of screen
            Vector3 center = new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2, 0f);
            Ray ray = Camera.main.ScreenPointToRay(center);
            RaycastHit hit;
            // The ray has no length limit or layer mask; the weapon range is applied afterwards to
            // the nearest hit.
            if (Physics.Raycast(ray, out hit))
            {
                var weapon = m_weaponContainer.GetCuttentWeapon();
                if (weapon == null)
                {
                    return;
                }
                var distance = weapon.AttackDistance;
                // A hit exactly at AttackDistance does no damage; the test is strictly less than.
                if (hit.distance < distance)
                {
                     var weaponDamage = weapon.Damage;
                    HitObject(hit, weaponDamage);
                }
            }
        }

        private void AttackRaycast(RaycastHit hit)
        {
            var weapon = m_weaponContainer.GetCuttentWeapon();
            if (weapon == null)
            {
                return;
            }
            var distance = weapon.AttackDistance;
            if (hit.distance < distance)
            {
                var weaponDamage = weapon.Damage;
                HitObject(hit, weaponDamage);
            }
        }

        private void HitObject(RaycastHit hit, int hitPoints)
        {
            // RaycastHit.transform is the Rigidbody's transform when the collider has one, so an
            // IDamageable on that object is found.
            IDamageable target = hit.transform.gameObject.GetComponent<IDamageable>();
            if (target != null)
            {
                target.takeDamage(hitPoints);
            }
        }

        #endregion

        #region select object


        /// <summary>
        /// The attack part needs no clip playing, a countdown at or below zero and a hit on layer
        /// 10; SelectObject runs for every hit, whether or not it attacked.
        /// </summary>
        private void SelectRaycast(Vector2 position)
        {
            //find touch
            Ray ray = Camera.main.ScreenPointToRay(position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                Debug.Log("HIT!!! " + hit.transform.gameObject.name + " " + hit.transform.gameObject.layer);
                if (!m_animation.isPlaying && m_attackTimeout <= 0)
                {
                    if (hit.transform.gameObject.layer == 10)
                    {

                        Debug.Log("ATATAT!!");
                        targetObj = hit.transform.gameObject;
                        FireAttackAnimation(hit);
                        // The player turns toward targetObj for m_attackDelay seconds, the same
                        // span as the attack countdown.
                        StartCoroutine(LookAtWithTimeout(m_attackDelay));
                    }

                }

                SelectObject(hit);
            }
        }

        /// <summary>
        /// Clears the look-at flag after the given delay without setting it first.
        /// </summary>
        IEnumerator StopLookAt(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            lookAtTarget = false;
        }

        IEnumerator LookAtWithTimeout(float timeout)
        {
            // The flag is set at once so the turn starts in the same frame's LateUpdate.
            lookAtTarget = true;
            yield return new WaitForSeconds(timeout);
            lookAtTarget = false;
        }

        /// <summary>
        /// create coroutine to look focus point
        /// </summary>
        /// <param name="worldPoint">focus point</param>
        /// <param name="upAxis">rotation axis</param>
        /// <param name="degreesPerSecond">rotation speed</param>
        /// <returns></returns>
        IEnumerator LookToPoint2D(Vector3 worldPoint, Vector3 upAxis, float degreesPerSecond)
        {
            // Rotates playerLookHorizontal in the X–Y plane, since z is zeroed, at
            // degreesPerSecond until Quaternion.Dot reaches 0.999, about 5 degrees apart. It
            // recomputes the target each frame with upAxis and LookCorrection, then snaps to it.
            Quaternion LookCorrection = Quaternion.LookRotation(Vector3.up, -Vector3.back);

            Vector3 targetDirection = worldPoint - playerLookHorizontal.transform.position;
            targetDirection.z = 0f;
            // LookRotation needs a non-zero direction, so a point level with the player in X and Y
            // causes no turn.
            if (targetDirection.sqrMagnitude >= float.Epsilon)
            {
                Quaternion targetRot = Quaternion.LookRotation(Vector3.forward, -targetDirection);

                while (Quaternion.Dot(playerLookHorizontal.transform.rotation, targetRot) < 0.999f)
                {
                    playerLookHorizontal.transform.rotation = Quaternion.RotateTowards(playerLookHorizontal.transform.rotation, targetRot, degreesPerSecond * Time.deltaTime);
                    yield return null;
                    targetDirection = worldPoint - playerLookHorizontal.transform.position;
                    targetDirection.z = 0f;
                    if (targetDirection.sqrMagnitude < float.Epsilon)
                        break;
                    targetRot = Quaternion.LookRotation(targetDirection, upAxis) * LookCorrection;
                }
                // The final snap is skipped when the loop stopped because the direction became
                // zero.
                if (targetDirection.sqrMagnitude >= float.Epsilon)
                    playerLookHorizontal.transform.rotation = targetRot;
            }
        }

        private void LookAtTarget(Transform target)
        {
            if (playerLookHorizontal != null)
            {
                // Each of the two transforms is aimed separately and skipped when unassigned.
                playerLookHorizontal.LookAt(target);
            }
            if (playerLookVertical != null)
            {
                playerLookVertical.LookAt(target);
                Debug.Log("LOOK VERTICAL");
            }
        }

        private void SelectObject(RaycastHit hit)
        {
            var selectable = hit.transform.GetComponent<ISelectable>();
            // Selection needs both an ISelectable on the hit transform and a hit strictly closer
            // than m_selectDistance.
            if (selectable != null && hit.distance < m_selectDistance)
            {
                selectable.Select();
            }
        }

        #endregion




        /// <summary>
        /// console on button
        /// </summary>
        public void ExecuteShowVideo()
        {
            // Public entry for a UI button; all ad handling happens in OnShowVideo.
            OnShowVideo();
            Debug.Log("BUTTON CLICK@");
        }



        #region animation

        private void AddButtonPointerEventListener(Button actionButton, EventTriggerType eventType, UnityAction<BaseEventData> listenerCallback)
        {
            var trigger = actionButton.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                // Each call adds a new entry, so calling twice for one event type runs the
                // callback twice; OnDisable clears them all.
                var entry = new EventTrigger.Entry();
                entry.eventID = eventType;
                entry.callback = new EventTrigger.TriggerEvent();
                entry.callback.AddListener(listenerCallback);
                trigger.triggers.Add(entry);
            }
        }

        private void SafePlayAnimation(Animation animation, string animationName)
        {
            if (IsAnimationExists(animation, animationName))
            {
                animation.Play(animationName);
            }
        }

        /// <summary>
        /// Playing a clip that the component does not have would fail, so callers first check the
        /// name here.
        /// </summary>
        private bool IsAnimationExists(Animation animation, string animationName)
        {
            if (animation ==null || animationName == null)
            {
                return false;
            }

            // Enumerating an Animation yields one AnimationState per clip; the name match is exact
            // and case-sensitive.
            foreach (AnimationState state in animation)
            {
                if (state.name.Equals(animationName))
                {
                    return true;
                }
            }



            return false;
        }

        #endregion
    }
}
