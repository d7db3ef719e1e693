/*
 * Adds a ground shadow to the directional bullet: each update plays the frame, then keeps the
 * shadow under the owner, and destroys it once the owner is gone or inactive.
 */
using UnityEngine;
using utils;
using model;
using COTK.Models;
using COTK.Controllers;
using Math = System.Math;
using System;

namespace view.renderer
{
	public class GeneralDirectionalBulletStoneRenderer : GeneralDirectionalBulletRenderer
	{
		private Transform shadowTrans;
		public GeneralDirectionalBulletStoneRenderer(Transform owner, CYMEZO.Game.BulletSource resource, float rateUp = 1.0f):base(owner, resource, rateUp){
		}
		
		public override void update(Transform unit){
			base.update(unit);
			
			this.setShadow();
			
			if(this.shadowTrans != null && (this.owner == null || !this.owner.gameObject.active)){
				GameObject.Destroy(this.shadowTrans.gameObject);
			}
		}
		
		protected void setShadow(){
			if(owner != null){
				// Made once: loaded, given the shared shadow material, placed at the owner's x and
				// z at height 0.05 before parenting, and widened 1.5 times in x and z.
				if(shadowTrans == null){
					Vector3 add = new Vector3(0,0,-1);
				    shadowTrans = TransformUtil.getInstance().loadTransform("prefabs/icon");
				
					shadowTrans.renderer.sharedMaterial = GameManager.getInstance().getMaterialManager().getShareMat("prefabs/iconM", "icon/shadow");
					
					shadowTrans.position = new Vector3(owner.position.x, 0.05f, owner.position.z);
					shadowTrans.parent = owner;
			 
					shadowTrans.localScale = new Vector3(1.5f, 1, 1.5f);
					shadowTrans.localRotation = Quaternion.AngleAxis(0,new Vector3(0, 0, 0));
				}else{
					// Later calls hold height 0.05 in world space while following the owner's x
					// and z.
					shadowTrans.position = new Vector3(owner.position.x, 0.05f, owner.position.z);
				}
			}
		}
	}
}
