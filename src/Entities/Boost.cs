/*
 * Pooled pad element with no behavior of its own; Character adds speed when it enters its trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dorletra;

namespace Dorletra.Application.Entities
{
	public class Boost : Element 
	{
		public Boost()
		{
			
		}
			
		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy() 
		{
			base.OnDestroy();
		}
	}
}
