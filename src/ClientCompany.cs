using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A client firm whose goods lists logistics locations can use instead of their own
/// (LocationLogisticsInfo.useClient), so several locations of one firm share them.
/// </summary>
[AddComponentMenu("Game World/Client Company")]
public class ClientCompany : MonoBehaviour
{
	/// <summary>
	/// Goods the firm's locations take in.
	/// </summary>
	public List<CargoGood> GoodsIn;
	/// <summary>
	/// Goods the firm's locations send out.
	/// </summary>
	public List<CargoGood> GoodsOut;
}
