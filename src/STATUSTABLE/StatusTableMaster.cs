/*
 * Holds status growth tables as a ScriptableObject: each StatusTable lists increases per value
 * type, and each increase lists lacrima costs that apply within a MIN to MAX band.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using SYS;
namespace STATUSTABLE
{
	[CreateAssetMenu(fileName = "StatusTable", menuName = "Masters/StatusTable", order = 0)]
	public class StatusTableMaster : ScriptableObject
	{

		public List<StatusTable> STATUSTABLES = new List<StatusTable>();
	}
	[System.Serializable]
	public class StatusTable
	{

		public ESTATUSTABLEID ID;
		public List<StatusUpTable> STATUSUPTABLS;
	}

	[System.Serializable]
	public class StatusUpTable
	{
		public COMDATA.EVALUTYPE vALUTYPE;
		public int UpValue;
		public List<LacrimaCost> STONECOSTs;
	}
	
	[System.Serializable]
	public class LacrimaCost
	{
		/// <summary>
		/// Nothing in these classes checks that MIN &lt;= MAX or that the bands for one increase do
		/// not overlap.
		/// </summary>
		public int MIN;
		public int MAX;
		public LA.ELACRIMAID ELACRIMAID;
		public int COST;
	}
}
