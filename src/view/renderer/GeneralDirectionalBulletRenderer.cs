/*
 * Plays a bullet's texture frames once every few update calls and keeps the owner's renderer off
 * until the first frame plays; bullets without a texture prefix stay hidden.
 */
using UnityEngine;
using utils;
using model;
using COTK.Models;
using COTK.Controllers;
using Math = System.Math;
using System;

namespace  view.renderer
{
	public class GeneralDirectionalBulletRenderer : IRenderer 
	{
		protected Transform owner;
	    protected Texture bulletAtlas;
	    protected int playingTurn;
		protected int currentIdx;

		protected Material sharedMat;
		protected TexturePlayer player;
		protected bool needShow;
        protected float rateUp;
		public GeneralDirectionalBulletRenderer (Transform owner, CYMEZO.Game.BulletSource resource, float rateUp = 1.0f){
			this.owner = owner;
			this.needShow = true;
			owner.renderer.enabled = false;
								
            // No prefix means no frame player and needShow false, so update never turns the
            // renderer on.
            if (resource.Prefix != null && resource.Prefix.Length > 0) {
                player = new TexturePlayer(resource.Prefix, resource.Width, resource.Height, resource.Count, owner, 1.0f, true);
			}else{
				owner.renderer.enabled = false;
				this.needShow = false;
			}
			
	        currentIdx = 0;
			// Starting at 6 meets the threshold at once when rateUp is 1 or more, so the first
			// update already shows a frame.
			this.playingTurn = 6;
            this.rateUp = rateUp;
		}	
		public void reset(){}
		public virtual void update(Transform unit){
			// The threshold is 6 / rateUp: at 1 a frame plays every seventh call, at 2 every
			// fourth.
			if (playingTurn >= 6 / rateUp) {
				playingTurn = 0;
				if(player != null){
					player.playNext();
				}
				if (!owner.renderer.enabled && this.needShow) {
					owner.renderer.enabled = true;
				}
				
				currentIdx++;
			} else {
				this.playingTurn ++;
			}
		}
		public void updateImmediately (Transform trans)
		{
			
		}
		public void destroy(){
		}
		
		public void setMaterial (Material sharedMaterial)
		{
		}
	}
}
