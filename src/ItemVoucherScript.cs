/*
 * Stores a voucher id for later reads through GetIdvoucher and shows the voucher's count on its
 * label.
 */
using UnityEngine;

public class ItemVoucherScript : MonoBehaviour 
{
	[Header("UI")]
	public UILabel lblCountVoucher;
	private int idVoucher;
	
	public int GetIdvoucher()
	{
		return idVoucher;
	}
	
	public void PopulateVoucher(int id, int value)
	{		
		idVoucher = id;
		lblCountVoucher.text= string.Format("{0}", value);
	}
}
