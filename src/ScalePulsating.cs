/*
 * Pulses the uniform scale in a cycle: from min to max, back to min, then a hold at min, with each
 * phase lasting interval / 2 seconds.
 */
using UnityEngine;

public class ScalePulsating : MonoBehaviour
{
	private float mCur = 0;
	public float minScale = 1;
	public float maxScale = 1.5f;
	public float interval = 1.0f;
	
	// Use this for initialization
	void Start(){
		mCur = 0;
	}
	
	void Update() {
        float newScale = minScale;
        // For example, an interval of 1 advances mCur by 2 per second, so the full cycle of 3
        // units takes 1.5 seconds.
        mCur += Time.deltaTime / interval * 2.0f;

        if (mCur > 3.0f)
        {
            mCur = 0;
        }
        else if (mCur < 1.0f)
        {
            newScale = Mathf.Lerp(minScale, maxScale, mCur);
        }
        else if (mCur < 2.0f)
        {
            newScale = Mathf.Lerp(maxScale, minScale, mCur - 1.0f);
        }

        transform.localScale = new Vector3(newScale, newScale, newScale);
	}
};
