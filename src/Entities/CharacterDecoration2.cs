/*
 * Pooled decoration element that keeps only base create and destroy behavior and ignores color
 * refreshes through an empty override.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dorletra;

namespace Dorletra.Application.Entities
{
	public class CharacterDecoration2 : Element 
	{
		public CharacterDecoration2()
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
		
		protected override void UpdateColor()
		{
		}	
	}
}
