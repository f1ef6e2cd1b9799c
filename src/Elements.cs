/*
 * Holds one object pool for each kind of level element, effect and pickup, and applies clear,
 * pause or resume to all of them in one call. Other code reaches single pools through it, for
 * example to spawn plates or the landing streak effects.
 */
using UnityEngine;
using Dorletra;
using Dorletra.Application;

namespace Dorletra.Application
{
	public class Elements : MonoBehaviour
	{
		[Header("Elements references")]
		public Pool decoration1;
		public Pool decoration2;
		public Pool decoration3;
		public Pool decoration4;
		public Pool decoration5;
		public Pool decoration6;
		public Pool decoration7;
		public Pool plate;
		public Pool boost;
		public Pool coin;
		public Pool characterDecoration1;
		public Pool characterDecoration2;
		public Pool characterDecoration3;
		public Pool currency;
		public Pool wheelParticle;
		public Pool finishPlate;
		public Pool chrGift;

		/// <summary>
		/// All seventeen pools must appear in Clear, Pause and Resume; a pool added as a field but
		/// left out of one of these methods is skipped by that call.
		/// </summary>
		public virtual void Clear()
		{
			decoration1.Clear();
			decoration2.Clear();
			decoration3.Clear();
			decoration4.Clear();
			decoration5.Clear();
			decoration6.Clear();
			decoration7.Clear();
			plate.Clear();
			boost.Clear();
			coin.Clear();
			characterDecoration1.Clear();
			characterDecoration2.Clear();
			characterDecoration3.Clear();
			currency.Clear();
			wheelParticle.Clear();
			finishPlate.Clear();
			chrGift.Clear();
		}
		public virtual void Pause()
		{
			decoration1.Pause();
			decoration2.Pause();
			decoration3.Pause();
			decoration4.Pause();
			decoration5.Pause();
			decoration6.Pause();
			decoration7.Pause();
			plate.Pause();
			boost.Pause();
			coin.Pause();
			characterDecoration1.Pause();
			characterDecoration2.Pause();
			characterDecoration3.Pause();
			currency.Pause();
			wheelParticle.Pause();
			finishPlate.Pause();
			chrGift.Pause();
		}

		public virtual void Resume()
		{
			decoration1.Resume();
			decoration2.Resume();
			decoration3.Resume();
			decoration4.Resume();
			decoration5.Resume();
			decoration6.Resume();
			decoration7.Resume();
			plate.Resume();
			boost.Resume();
			coin.Resume();
			characterDecoration1.Resume();
			characterDecoration2.Resume();
			characterDecoration3.Resume();
			currency.Resume();
			wheelParticle.Resume();
			finishPlate.Resume();
			chrGift.Resume();
		}
	}
}
