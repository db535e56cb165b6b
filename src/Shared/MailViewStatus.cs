/*
 * Outcome states of a mail composition view, from pending to its result.
 */
using Shared;
using UnityEngine;

namespace Shared
{
	public enum MailViewStatus
	{
		Pending,
		Cancelled,
		Saved,
		Sent,
		Failed,
	}
}
