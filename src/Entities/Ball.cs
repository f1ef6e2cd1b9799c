/*
 * Plain pooled element with no state of its own; its empty UpdateColor makes color refreshes do
 * nothing for Ball and for Character, which inherits it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dorletra;
using Dorletra.Audio;

namespace Dorletra.Application.Entities
{
	public class Ball : Element 
	{
		public Ball()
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
