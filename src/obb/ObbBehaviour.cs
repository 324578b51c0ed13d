/*
 * On Start, finds the IObbConfiguration on the same GameObject and loads its non-Android startup
 * scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace iron.obb
{
	public abstract class ObbBehaviour : MonoBehaviour
	{
		[SerializeField]
		protected string base64PublicKey;
	    
		protected IObbConfiguration config;
	    
		private void Start()
		{
			config = GetComponent<IObbConfiguration>();
	        
			// Requires a component implementing IObbConfiguration on this GameObject.
			SceneManager.LoadScene( config.NonAndroidStartupScene );
		}
	}
}
