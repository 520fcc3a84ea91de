/*
 * Turns a character's yaw and its camera's pitch from a one-finger touch drag, a left-mouse drag
 * in navigation mode, or the Horizontal axis. Input accumulates into target rotations, which Init
 * must seed before LookRotation is called each frame. While the character's PathFinder is pathing,
 * the targets follow the walker's rotation and input is ignored. A separate cursor-lock update
 * toggles on Escape and left-button release.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.Characters.FirstPerson
{   [Serializable]
	public class MouseLook
	{
		public bool smooth;
		public bool inNavigation;

		public float XSensitivity = 2f;
		public float YSensitivity = 2f;
		public bool clampVerticalRotation = true;
		public float MinimumX = -90F;
		public float MaximumX = 90F;
		public float smoothTime = 5f;
		public bool lockCursor = true;

		private Quaternion m_CharacterTargetRot;
		private Quaternion m_CameraTargetRot;
		private bool m_cursorIsLocked = true;


		public void Init(Transform character, Transform camera)
		{
			m_CharacterTargetRot = character.localRotation;
			m_CameraTargetRot = camera.localRotation;
		}

		public void LookRotation (Transform character, Transform camera)
		{
			//Hack for now... some conflict with pathing here
			if (character.GetComponent<PathFinder> () && character.GetComponent<PathFinder> ().pathing) {
				// During a walk the targets copy the current rotation with camera pitch zeroed, so
				// looking resumes from where the walk left off.
				m_CharacterTargetRot = character.rotation;
				m_CameraTargetRot = Quaternion.Euler (0, camera.localRotation.eulerAngles.y, camera.localRotation.eulerAngles.z);
				camera.localRotation = m_CameraTargetRot;
				ClampRotationAroundXAxis (m_CameraTargetRot);
				return;
			}

            //EXIT if over an object
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
			
            float horz = 0;
            float vert = 0;

			//TOUCHMOUSE
			if (Input.touchCount == 1)
            {
                Touch touchActivity = Input.GetTouch(0);
                if (touchActivity.phase == TouchPhase.Moved)
                {

                    // A drag of 10 pixels to the right at sensitivity 2 turns the yaw by 10
                    // degrees.
                    horz = touchActivity.deltaPosition.x * XSensitivity * 0.5f;
                    vert = touchActivity.deltaPosition.y * YSensitivity * 0.5f;
                }
            }
			else if (Input.GetMouseButton (0) && inNavigation)
			{
                // Mouse axes are negated, unlike touch, so the view moves opposite to the drag.
                horz = -CrossPlatformInputManager.GetAxis("Mouse X") * XSensitivity;
                vert = -CrossPlatformInputManager.GetAxis("Mouse Y") * YSensitivity;
                Cursor.visible = true;
			}
			//keep this in for movement
			else if (CrossPlatformInputManager.GetAxis ("Horizontal") != 0) {
                Cursor.visible = true;
                horz = CrossPlatformInputManager.GetAxis ("Horizontal") * XSensitivity;
			} else {
                // With no look input the cursor is unlocked and shown.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
			}

			// Yaw goes to the character and pitch to the camera, each composed onto the previous
			// target so turns accumulate.
			m_CharacterTargetRot *= Quaternion.Euler (0f, horz, 0f);
			m_CameraTargetRot *= Quaternion.Euler (-vert, 0f, 0f);

			if(clampVerticalRotation)
				m_CameraTargetRot = ClampRotationAroundXAxis (m_CameraTargetRot);

			if(smooth)
			{
				// Each frame covers smoothTime*deltaTime of the remaining gap, for example 5*0.02
				// = 0.1 of it.
				character.localRotation = Quaternion.Slerp (character.localRotation, m_CharacterTargetRot,
					smoothTime * Time.deltaTime);
				camera.localRotation = Quaternion.Slerp (camera.localRotation, m_CameraTargetRot,
					smoothTime * Time.deltaTime);
			}
			else
			{
				character.localRotation = m_CharacterTargetRot;
				camera.localRotation = m_CameraTargetRot;
			}
		}

		public void SetCursorLock(bool value)
		{
			lockCursor = value;
			if(!lockCursor)
			{//we force unlock the cursor if the user disable the cursor locking helper
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}

		public void UpdateCursorLock()
		{
			//if the user set "lockCursor" we check & properly lock the cursos
			if (lockCursor)
			InternalLockUpdate();
		}

		private void InternalLockUpdate()
		{
			// Escape releases the lock and a left-button release locks it again; with neither, the
			// last state stays.
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				m_cursorIsLocked = false;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				m_cursorIsLocked = true;
			}

			if (m_cursorIsLocked)
			{
				Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

            } else if (!m_cursorIsLocked)
			{
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;

            }
        }

        Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            // Dividing by w makes w 1, so x becomes tan(angle/2); a pitch of 100 clamps to 90,
            // giving x = tan(45°) = 1.
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1f;

            float angleX = 2 * Mathf.Rad2Deg* Mathf.Atan(q.x);
            angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);
            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

            return q;
        }

	}
}
