/*
 * Registers itself in GameObjectMapper at Start so collisions can map its object back to it.
 */
using UnityEngine;

using Battle.Controllers;


namespace Battle.Components
{
	public class Wall : MonoBehaviour 
	{
		public BallController BallController;


		public void Start()
		{
			GameObjectMapper.Instance.Add(gameObject, this);
		}
	}
}
