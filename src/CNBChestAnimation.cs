/*
 * Keeps the chest Animator switched off from Awake until StartChestAnimation enables it, and
 * passes a chest-image change request up to the parent CNBChestOpenView.
 */
using UnityEngine;

public class CNBChestAnimation : MonoBehaviour
{
    [SerializeField]
    Animator mChestAnimator;

    void Awake()
    {
        mChestAnimator.enabled = false;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartChestAnimation()
    {
        mChestAnimator.enabled = true;
    }

    public void StartChangeChestImage()
    {
        GetComponentInParent<CNBChestOpenView>().StartChangeChestImage();
    }
}
