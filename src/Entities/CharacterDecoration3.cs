/*
 * Pooled streak effect exposing a child Node, element, which Character positions and tweens,
 * destroying this pooled object when that tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dorletra;

namespace Dorletra.Application.Entities
{
	public class CharacterDecoration3 : Element 
	{
		[Header("CharacterDecoration3 references")]
		public Node element;
		
		public CharacterDecoration3()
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
