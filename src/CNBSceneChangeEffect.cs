/*
 * Plays an iris transition: a circular mask closes onto a target object, the scene swap happens
 * while the screen is covered, then the circle reopens. ShowSceneChangeEffect opens the prefab as
 * a pop-up. The caller should assign SceneWillChange and SceneDidChanged right away, because the
 * coroutine starts in Start. After Config, ZoomOut and ZoomIn share the radius, centre and done
 * flag. Each frame they feed those values into the mask material and the content image size. The
 * pop-up closes before SceneDidChanged fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class CNBSceneChangeEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Target;

    [SerializeField]
    private Image m_Mask;

    [SerializeField]
    private RectTransform m_ContentImage;

    /// <summary>
    /// The mask centre is stored as a Vector4 because it is passed to the material with SetVector;
    /// only x and y are used.
    /// </summary>
    private Vector4 m_TargetCenter;

    private Material m_Material;

    private float m_ViewMaxRadius;

    private float m_TargetRadius;

    private float m_CurRadius;

    /// <summary>
    /// This flag is shared by both zoom loops, so each loop resets it before starting.
    /// </summary>
    private bool isZoomDone;

    private const float MIN_MASK_RADIUS = 0;
    private const float MASK_ZOOM_SPEED = 100;

    private float duration = 0.125f;

    public Action SceneWillChange;

    public Action SceneDidChanged;
	
    public static CNBSceneChangeEffect ShowSceneChangeEffect()
    {
         var go = WindowManagerV2.ShowPopUpView("Animation/CNBSceneChange");
		 return go.GetComponent<CNBSceneChangeEffect>();
    }
	
	#region MonoBehaviour

	private void Start()
	{
		StartCoroutine(PlaySceneChangeAnimation());
	}

	#endregion

	#region Config

	private void Config()
    {
        Vector2 viewSize = transform.parent.GetComponent<RectTransform>().sizeDelta;
        // Half the parent's diagonal is the radius that covers the whole view from its centre. For
        // 1920x1080, sqrt(960² + 540²) = sqrt(1213200), about 1101.45.
        m_ViewMaxRadius = Mathf.Sqrt(viewSize.x * viewSize.x / 4 + viewSize.y * viewSize.y / 4);
		m_Material = m_Mask.material;
		m_ContentImage.sizeDelta = Vector2.zero;

		isZoomDone = false;

		// The target's position is its local offset plus its parent's local offset. Any scale or
		// rotation of the parent is ignored.
		m_TargetCenter = new Vector4((m_Target.transform.localPosition.x + m_Target.transform.parent.localPosition.x), (m_Target.transform.localPosition.y + m_Target.transform.parent.localPosition.y), 0, 0);
    }

    #endregion

    #region Animation

    private IEnumerator PlaySceneChangeAnimation()
	{
        // Waits one frame, so the hierarchy has a frame before sizes and positions are read.
        yield return null;

        Config();

        yield return ZoomOut();

        if (SceneWillChange != null)
        {
            SceneWillChange();
        }

        // The screen stays covered for about 0.133 s after SceneWillChange before reopening.
        yield return new WaitForSeconds(0.13333334f);

        yield return ZoomIn();

        WindowManagerV2.CloseView();



        if (SceneDidChanged != null)
        {
            SceneDidChanged();
        }
    }

	private IEnumerator ZoomOut()
    {
        isZoomDone = false;
		m_CurRadius = m_ViewMaxRadius;
        m_TargetRadius = MIN_MASK_RADIUS;
		UpdateMaterial(m_Material);
		UpdateContent();

		yield return null;

		float zoomOutDuration = 0.17777778f;
		float time = 0;

		// The radius lerps from the full radius to 0 over about 0.178 s, and Mathf.Lerp clamps t
		// at 1. The loop ends once the radius is within 1 of the target. The centre is recomputed
		// every frame so the circle follows a moving target. Halfway, at about 0.089 s, a 1101.45
		// radius has shrunk to about 550.7.
		while(!isZoomDone)
        {
            time += Time.deltaTime;
			if(m_CurRadius - m_TargetRadius > 1)
            {
				m_TargetCenter = new Vector4((m_Target.transform.localPosition.x + m_Target.transform.parent.localPosition.x), (m_Target.transform.localPosition.y + m_Target.transform.parent.localPosition.y), 0, 0);
				m_CurRadius = Mathf.Lerp(m_ViewMaxRadius, m_TargetRadius, time / zoomOutDuration);
                UpdateMaterial(m_Material);
                UpdateContent();
            }
            else
            {
				isZoomDone = true;
            }

			yield return null;
        }
    }

    private IEnumerator ZoomIn()
    {
		isZoomDone = false;
		m_CurRadius = MIN_MASK_RADIUS;
		m_TargetRadius = m_ViewMaxRadius;
		UpdateMaterial(m_Material);
		UpdateContent();

		yield return null;

		float zoomInDuration = 0.17777778f;
		float time = 0;

        while (!isZoomDone)
        {
			time += Time.deltaTime;
			if (m_TargetRadius - m_CurRadius > 2)
			{
				m_TargetCenter = new Vector4((m_Target.transform.localPosition.x + m_Target.transform.parent.localPosition.x), (m_Target.transform.localPosition.y + m_Target.transform.parent.localPosition.y), 0, 0);
				// The added 100 makes the circle open at least 100 wide on the first frame and
				// finish early. With a maximum of 1101.45, the loop stops at a radius of 1099.45
				// or more, which needs a lerp of at least 999.45, so t is about 0.907, reached at
				// about 0.161 s.
				m_CurRadius = Mathf.Lerp(MIN_MASK_RADIUS, m_TargetRadius, time / zoomInDuration);
				m_CurRadius += MASK_ZOOM_SPEED;
				UpdateMaterial(m_Material);
				UpdateContent();
			}
			else
			{
                isZoomDone = true;
			}

			yield return null;
        }
    }

    #endregion

    #region UpdateRender

    private void UpdateMaterial(Material mat)
    {
        // The shader properties are "_Center" and "_Silder"; they must keep these exact names to
        // reach the material.
        mat.SetVector("_Center", m_TargetCenter);
        mat.SetFloat("_Silder", m_CurRadius);
	}

	private void UpdateContent()
    {
		// The content is sized to the circle's diameter plus 10; a radius of 50 gives 110 by 110.
		m_ContentImage.sizeDelta = new Vector2(m_CurRadius * 2 + 10, m_CurRadius * 2 + 10);
    }

    #endregion
}
