/*
 * Bindable state for one badge in the redeem dialog. Each value is an EZData property so the view
 * can bind to it. Redeem sets Loading, clears any earlier error, and asks the root model to redeem
 * by Id. It returns the responder so the dialog can count completions. On success the badge logs
 * an analytics event, is marked Redeemed and JustRedeemed, and the model is told. On failure it
 * logs the error code and shows a message. Complete always clears Loading.
 */
using System;
using UnityEngine;
using EZData;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	public class Badge : Context
	{	
		
		public Badge (RedeemDialog parentDialog)
		{			
			// The parent dialog gives access to root.Model for the redeem call and the follow-up
			// notification.
			this.parentDialog = parentDialog;
		}

		private RedeemDialog parentDialog;

		public EZData.Property<string> IdProperty { get { return _privateIdProperty; } }
		private readonly EZData.Property<string> _privateIdProperty = new EZData.Property<string>();
		public string Id
		{
			get
			{
				return IdProperty.GetValue();
			}
			set
			{
				IdProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> NameProperty { get { return _privateNameProperty; } }
		private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
		public string Name
		{
			get
			{
				return NameProperty.GetValue();
			}
			set
			{
				NameProperty.SetValue(value);
			}
		}
		
		public EZData.Property<int> TypeProperty { get { return _privateTypeProperty; } }
		private readonly EZData.Property<int> _privateTypeProperty = new EZData.Property<int>();
		public int Type
		{
			get
			{
				return TypeProperty.GetValue();
			}
			set
			{
				TypeProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> LockedProperty { get { return _privateLockedProperty; } }
		private readonly EZData.Property<bool> _privateLockedProperty = new EZData.Property<bool>();
		public bool Locked
		{
			get
			{
				return LockedProperty.GetValue();
			}
			set
			{
				LockedProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> RedeemedProperty { get { return _privateRedeemedProperty; } }
		private readonly EZData.Property<bool> _privateRedeemedProperty = new EZData.Property<bool>();
		public bool Redeemed
		{
			get
			{
				return RedeemedProperty.GetValue();
			}
			set
			{
				RedeemedProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> LoadingProperty { get { return _privateLoadingProperty; } }
		private readonly EZData.Property<bool> _privateLoadingProperty = new EZData.Property<bool>();
		public bool Loading
		{
			get
			{
				return LoadingProperty.GetValue();
			}
			set
			{
				LoadingProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> ErrorProperty { get { return _privateErrorProperty; } }
		private readonly EZData.Property<bool> _privateErrorProperty = new EZData.Property<bool>();
		public bool Error
		{
			get
			{
				return ErrorProperty.GetValue();
			}
			set
			{
				ErrorProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> ErrorMessageProperty { get { return _privateErrorMessageProperty; } }
		private readonly EZData.Property<string> _privateErrorMessageProperty = new EZData.Property<string>();
		public string ErrorMessage
		{
			get
			{
				return ErrorMessageProperty.GetValue();
			}
			set
			{
				ErrorMessageProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> JustRedeemedProperty { get { return _privateJustRedeemedProperty; } }
		private readonly EZData.Property<bool> _privateJustRedeemedProperty = new EZData.Property<bool>();
		public bool JustRedeemed
		{
			get
			{
				return JustRedeemedProperty.GetValue();
			}
			set
			{
				JustRedeemedProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Error and ErrorMessage are reset before each request, so a retry does not show a stale
		/// failure.
		/// </summary>
		public Responder<ServiceResult> Redeem()
		{
			Loading = true;
			Error = false;
			ErrorMessage = string.Empty;

			Responder<ServiceResult> responder = parentDialog.root.Model.Redeem (Id);
			responder.Error += RedeemError;
			responder.Success += RedeemSuccess;
			responder.Complete += RedeemComplete;
			return responder;
		}

		private void RedeemSuccess (ServiceResult result)
		{
			SWRedeemEvent evt = new SWRedeemEvent();
			evt.Success = true;
			evt.Badge = Name;
			Singleton<AnalyticsManager>.Instance.LogEvent (evt, false);
			
			Redeemed = true;
			JustRedeemed = true;

			// Tells the model so its badge list and alert count stay in step with this view.
			parentDialog.root.Model.Redeemed(Id);
		}

		private void RedeemError(ErrorResult error)
		{
			SWRedeemEvent evt = new SWRedeemEvent();
			evt.Success = false;
			evt.ErrorCode = error.Code;
			evt.Badge = Name;
			Singleton<AnalyticsManager>.Instance.LogEvent (evt, false);
			
			// Error code 5 is handled as already redeemed. The badge is marked redeemed and the
			// model is told, though Error stays set so the message shows.
			if (error.Code == 5) {
				Error = true;
				ErrorMessage = "badges can only be redeemed once per account";
				Redeemed = true;
				parentDialog.root.Model.Redeemed(Id);
			}
			else {
				Error = true;
				// Any other error shows the server's message in lower case, and the badge stays
				// unredeemed.
				ErrorMessage = error.Message.ToLower();
			}
		}
		
		private void RedeemComplete()
		{
			Loading = false;
		}

	}
}
