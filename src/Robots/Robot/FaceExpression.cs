/*
 * Stores a face expression asset: one animation slot per FaceExpressionAnimationType, indexed by
 * the enum's numeric value, plus its type, mode and face type. Every read or write of Animations
 * first pads the array with new animations or trims it, so its length equals the enum's member
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
	public class FaceExpression : ScriptableObject
	{
		#region Properties
		public FaceExpressionAnimation[] Animations {
			get {
				NormalizeAnimations();
				return m_Animations;
			}
			set {
				m_Animations = value;
				NormalizeAnimations();
			}
		}

		public FaceExpressionType ExpressionType {
			get {
				return m_ExpressionType;
			}
			set {
				m_ExpressionType = value;
			}
		} 

		public FaceExpressionMode ExpressionMode {
			get {
				return m_ExpressionMode;
			}
			set {
				m_ExpressionMode = value;
			}
		} 

		public FaceType FaceType {
			get {
				return m_FaceType;
			}
			set {
				m_FaceType = value;
			}
		} 
		#endregion
		#region Fields
		[SerializeField]
		private FaceExpressionAnimation[] m_Animations;

		[SerializeField]
		private FaceExpressionMode m_ExpressionMode;

		[SerializeField]
		private FaceExpressionType m_ExpressionType;

		[SerializeField]
		private FaceType m_FaceType;
		#endregion
		#region Methods
		public FaceExpressionAnimation GetAnimation(FaceExpressionAnimationType key) {
			// The enum values must run from 0 to one less than the member count; any other value
			// falls outside the array.
			return Animations[(int)key];
		}

		public bool HasAnimation(FaceExpressionAnimationType animationType) {
			return !GetAnimation(animationType).IsEmpty;
		}

		public void SetAnimation(FaceExpressionAnimationType key, FaceExpressionAnimation value) {
			// Writes into the normalized array that m_Animations now holds, so the change
			// persists.
			Animations[(int)key] = value;
		}

		private void NormalizeAnimations() {
			List<FaceExpressionAnimation> animations = new List<FaceExpressionAnimation>();
			if(m_Animations != null)
				animations.AddRange(m_Animations);
			while(animations.Count < FaceUtil.FaceExpressionAnimationTypes.Length) {
				animations.Add(new FaceExpressionAnimation());
			}
			while(animations.Count > FaceUtil.FaceExpressionAnimationTypes.Length) {
				animations.RemoveAt(animations.Count - 1);
			}
			m_Animations = animations.ToArray();
		}
        #endregion
    }
}
