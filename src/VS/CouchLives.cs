/*
 * Mirrors the manager's life count with heart icons: Init hides hearts beyond the current lives, a
 * reset shows all again, and each lost or gained life animates the heart at the matching index.
 */
using UnityEngine;

public class CouchLives : MonoBehaviour
{
	public LifeHeart[] hearts;

	void Awake()
	{
		CouchGameManager.Instance.GameReset += HandleGameReset;
		CouchGameManager.Instance.LifeSubtracted += HandleLifeSubtracted;
		CouchGameManager.Instance.AddExtraLife += HandleAddExtraLife;
	}

	void Start()
	{
	
	}

	public void Init()
	{
		for(int i = 0; i < hearts.Length; i++)
		{
			if(i >= CouchGameManager.Instance.PlayerLives)
				hearts[i].gameObject.SetActive(false);
		}
	}

	void HandleGameReset()
	{
		for(int i = 0; i < hearts.Length; i++)
		{
			hearts[i].gameObject.SetActive(true);
			hearts[i].Reset();
		}
	}

	void HandleLifeSubtracted()
	{
		// Uses PlayerLives directly as the index, so a value of 2 animates out the third heart.
		hearts[CouchGameManager.Instance.PlayerLives].AnimateOut();
	}

	void HandleAddExtraLife()
	{
		hearts[CouchGameManager.Instance.PlayerLives - 1].AnimateIn();
	}

	void Update()
	{
	
	}
}
