/*
 * Waits the configured number of seconds after start, then loads the named next scene, replacing
 * the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace iron.ui
{
	public class SplashScreen : MonoBehaviour
	{
		[SerializeField] 
		private float splashTime = 2f;
		
		[SerializeField]
		private string nextScene;
		
		private IEnumerator Start()
		{
			yield return new WaitForSeconds(splashTime);
			SceneManager.LoadScene(nextScene);
		}
	}
}
