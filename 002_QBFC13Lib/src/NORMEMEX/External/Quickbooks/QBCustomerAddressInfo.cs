/*
 * Plain serializable holder for one customer's address fields, with no checks or behavior of its
 * own.
 */
using System;

namespace NORMEMEX.External.Quickbooks {
  [Serializable]
  public class QBCustomerAddressInfo {
    public string Addr1 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
    public string Note { get; set; }
  }
}
