using UnityEngine;

/// <summary>
/// While any TimeLock holds, time stands still (Time.timeScale 0); a destroyed lock lets go.
/// </summary>
public class TimeLock : MonoBehaviour
{
	private static int msLockCount;

	private bool mLocked;

	public void Lock()
	{
		SetLock(true);
	}

	public void Unlock()
	{
		SetLock(false);
	}

	public void SetLock(bool locked)
	{
		if (mLocked == locked)
		{
			return;
		}
		mLocked = locked;
		msLockCount += locked ? 1 : -1;
		Time.timeScale = msLockCount > 0 ? 0f : 1f;
	}

	private void OnDestroy()
	{
		Unlock();
	}
}
