/*
 * The model operations the dialogs use: session calls, badge redemption, the dialog flag and the
 * player's badge list.
 */
using System.Collections.Generic;
using Valtatro.Golf.Services.SmallWorlds.Model;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	public interface ISmallWorldsModel
	{
		bool ShowDialog { get; set; }

		List<PlayerBadge> PlayerBadges { get; }

		Responder<UserJson> Login(LoginJson credentials);

		Responder<ServiceResult> Logout();

		Responder<ServiceResult> ForgotPassword(string email);

		Responder<ServiceResult> Redeem(string token);

		void Redeemed(string token);
	}
}
