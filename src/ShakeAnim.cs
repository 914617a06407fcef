/*
 * Jitters a RectTransform around its resting position each frame while shaking, with random
 * offsets up to 1.5% of its size per axis and up to 3.6 degrees of z rotation. For a 200 by 100
 * rect the offsets reach 3 and 1.5 units. StopShake puts it back at the captured rest pose.
 */
using UnityEngine;

public class ShakeAnim : MonoBehaviour {

    public RectTransform TargetGameObject;
    const float MaxRotateOffset = 3.6f;
    float MaxXOffset,MaxYOffset;
    float OrignalX, OrginalY;

    bool mAnimation;
    bool mOriginalSet;

    void Start()
    {
        SetAnimationData();
        // StopShake restores the rest pose only once this flag shows Start has captured it.
        mOriginalSet = true;
    }
	// Update is called once per frame
	void Update () {
        if (mAnimation)
        {
            float offsetRandomX = Random.Range(-1f, 1f);
            float offsetRandomY = Random.Range(-1f, 1f);
            float rotateRandom = Random.Range(-1f, 1f);

            TargetGameObject.localPosition = new Vector3(OrignalX + offsetRandomX * MaxXOffset, OrginalY + offsetRandomY * MaxYOffset);
            TargetGameObject.localEulerAngles = new Vector3(0, 0, rotateRandom * MaxRotateOffset);
        }
	}

    public void StartShake()
    {
        mAnimation = true;
        // Recaptures the current position as the rest pose the jitter centres on and StopShake
        // returns to.
        SetAnimationData();
    }

    public void StopShake()
    {
        mAnimation = false;

        if (mOriginalSet)
        {
            TargetGameObject.localPosition = new Vector3(OrignalX, OrginalY, 0);
            TargetGameObject.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    void SetAnimationData()
    {
        float width = TargetGameObject.sizeDelta.x;
        float height = TargetGameObject.sizeDelta.y;

        OrignalX = TargetGameObject.localPosition.x;
        OrginalY = TargetGameObject.localPosition.y;

        MaxXOffset = width * 0.015f;
        MaxYOffset = height * 0.015f;
    }
}
