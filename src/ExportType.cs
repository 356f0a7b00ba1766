/*
 * Lists build variants by store and pricing; button code branches on these to decide whether
 * unlock checks apply.
 */
using UnityEngine;

public enum ExportType {
	GoogleFree = 0,
	GooglePaid = 1,
	AmazonFree = 2,
	AmazonPaid = 3,
	HuaWeiFree = 4,
	HuaWeiPaid = 5,
	ApplePay = 6,
}
