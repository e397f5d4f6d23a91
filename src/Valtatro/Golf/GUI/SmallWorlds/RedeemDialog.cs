/*
 * Dialog that lists the player's badges and redeems them. Each Show sets the site-specific labels
 * and link. It then rebuilds Badges from the model's player badges. If the user is logged in, it
 * starts a redemption for every unlocked, unredeemed badge at once. loadingCount tracks requests
 * still open. When the last one completes, the dialog reports an error if any badge failed, and
 * success otherwise. Done and Back both close it by clearing the root's selected dialog.
 */
using System;
using EZData;
using UnityEngine;
using Valtatro.Golf.GUI.SmallWorlds;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	public class RedeemDialog : Dialog
	{	
		public Root root;
		
		/// <summary>
		/// The number of badge redemptions started whose Complete has not fired yet.
		/// </summary>
		private int loadingCount;
		
		public RedeemDialog (Root root)
		{
			this.root = root;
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
		
		public EZData.Property<bool> SuccessProperty { get { return _privateSuccessProperty; } }
		private readonly EZData.Property<bool> _privateSuccessProperty = new EZData.Property<bool>();
		public bool Success
		{
			get
			{
				return SuccessProperty.GetValue();
			}
			set
			{
				SuccessProperty.SetValue(value);
			}
		}
		
		public EZData.Collection<Badge> Badges { get { return _privateBadges; } }
		private readonly EZData.Collection<Badge> _privateBadges = new EZData.Collection<Badge>(false);
		
		public EZData.Property<string> SiteNameProperty { get { return _privateSiteNameProperty; } }
		private readonly EZData.Property<string> _privateSiteNameProperty = new EZData.Property<string>();
		public string SiteName
		{
			get
			{
				return SiteNameProperty.GetValue();
			}
			set
			{
				SiteNameProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> LearnMoreLabelProperty { get { return _privateLearnMoreLabelProperty; } }
		private readonly EZData.Property<string> _privateLearnMoreLabelProperty = new EZData.Property<string>();
		public string LearnMoreLabel
		{
			get
			{
				return LearnMoreLabelProperty.GetValue();
			}
			set
			{
				LearnMoreLabelProperty.SetValue(value);
			}
		}
		
		public EZData.Property<string> LearnMoreUrlProperty { get { return _privateLearnMoreUrlProperty; } }
		private readonly EZData.Property<string> _privateLearnMoreUrlProperty = new EZData.Property<string>();
		public string LearnMoreUrl
		{
			get
			{
				return LearnMoreUrlProperty.GetValue();
			}
			set
			{
				LearnMoreUrlProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> SmallworldsProperty { get { return _privateSmallworldsProperty; } }
		private readonly EZData.Property<bool> _privateSmallworldsProperty = new EZData.Property<bool>();
		public bool Smallworlds
		{
			get
			{
				return SmallworldsProperty.GetValue();
			}
			set
			{
				SmallworldsProperty.SetValue(value);
			}
		}
		
		public EZData.Property<bool> MinimundosProperty { get { return _privateMinimundosProperty; } }
		private readonly EZData.Property<bool> _privateMinimundosProperty = new EZData.Property<bool>();
		public bool Minimundos
		{
			get
			{
				return MinimundosProperty.GetValue();
			}
			set
			{
				MinimundosProperty.SetValue(value);
			}
		}
		
		public void Done()
		{
			root.SelectedDialog = null;
		}
		
		public override void Back()
		{
			root.SelectedDialog = null;
		}
		
		public void LearnMore()
		{
			Application.OpenURL(LearnMoreUrl);
		}
		
		protected override void Show()
		{	
			if (Singleton<SmallWorldsManager>.Instance.Site == "minimundos")
			{
				Minimundos = true;
				SiteName = "minimundos";
				LearnMoreLabel = "www.minimundos.com.br";
				LearnMoreUrl = "http://www.minimundos.com.br/blog/content/235-Gopher-Launch";
			}
			else {
				Smallworlds = true;
				SiteName = "smallworlds";
				LearnMoreLabel = "www.smallworlds.com";
				LearnMoreUrl = "http://www.smallworlds.com/gopherlaunch/";
			}

			// The list is rebuilt on every show, so lock and redeem state always comes from the
			// model's current badges.
			Badges.Clear ();

			foreach (PlayerBadge playerBadge in root.Model.PlayerBadges)
			{
				Badge badge = new Badge (this);
				badge.Id = playerBadge.Badge.Id;
				badge.Name = playerBadge.Badge.Name;
				badge.Type = (int)playerBadge.Badge.Type;
				badge.Locked = !playerBadge.Unlocked;
				badge.Redeemed = playerBadge.Redeemed;
				Badges.Add(badge);
			}
			
			// When signed out, the badges are only listed. Login switches to the login dialog.
			if (root.User.LoggedIn) {
				Redeem();
			}
		}
		
		public void Login()
		{
			root.SelectedDialog = root.LoginDialog;
		}

		private void Redeem ()
		{
			// Loading and Success stay false if no badge qualifies. Nothing is requested and no
			// completion ever runs.
			Loading = false;
			loadingCount = 0;
			Success = false;
			Error = false;
			ErrorMessage = string.Empty;

			for (int i=0; i<Badges.Count; i++)
			{
				Badge badge = Badges.GetItem(i);
				// Locked badges and ones already redeemed are skipped. Only unlocked, unredeemed
				// badges are sent.
				if (!badge.Locked && !badge.Redeemed) {
					Responder<ServiceResult> responder = badge.Redeem();
					loadingCount++;
					Loading = true;
					responder.Complete += RedeemBadgeComplete;
				}
			}
		}

		private void RedeemBadgeComplete()
		{
			loadingCount--;

			// Example: two requests bring the count to 2. The first completion leaves 1 and does
			// nothing more. The second reaches 0 and runs the summary below.
			if (loadingCount == 0)
			{
				Loading = false;

				for (int i=0; i<Badges.Count; i++)
				{
					Badge badge = Badges.GetItem(i);
					// When several badges fail, the last failing badge's message is shown. A badge
					// rejected with code 5 also counts as an error here.
					if (badge.Error)
					{
						Error = true;
						ErrorMessage = badge.ErrorMessage;
					}
				}

				// Success is set only when no badge reported an error in this round.
				if (!Error)
				{
					Success = true;
				}
			}
		}

	}
}
