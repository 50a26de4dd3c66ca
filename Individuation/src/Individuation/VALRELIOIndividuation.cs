/*
 * Fetches a bigint keyed by certificate type from WebStdCert and either returns its bytes or XORs
 * them into the caller's data; each call opens its own connection, so the order of calls does not
 * matter.
 */
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using DataAccessLayer;
using System;

namespace Individuation
{
	public class VALRELIOIndividuation
	{
		#region GetIndividuation
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetIndividuation(string conString, short ivType, ref byte[] ivData)
		{
			using(SqlConnection con = new SqlConnection(conString))
			{			
				con.Open();
		
				SqlCommand cmd = con.CreateCommand();
		
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = "Select Cert from WebStdCert where CertType = @CertType";
				cmd.Parameters.AddWithValue("@CertType", ivType);
		
				// Unboxing needs a bigint Cert column. With no matching row this throws
				// NullReferenceException, a NULL value throws InvalidCastException, and any extra
				// rows are ignored.
				System.Int64 retVal = (System.Int64)cmd.ExecuteScalar();
					
				ivData = BitConverter.GetBytes(retVal);
		
				Array.Resize(ref ivData, 8);
				con.Close();			
			}
		}
		#endregion

		#region SetIndividuation
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIndividuation(string conString, short ivType, ref byte[] ivData)
		{			
			using(SqlConnection con = new SqlConnection(conString))
			{
				con.Open();
		
				SqlCommand cmd = con.CreateCommand();
		
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = "Select Cert from WebStdCert where CertType = @CertType";
				cmd.Parameters.AddWithValue("@CertType", ivType);
		
				System.Int64 retVal = (System.Int64)cmd.ExecuteScalar();
				byte[] dbCert = BitConverter.GetBytes(retVal);

				Array.Resize(ref dbCert, 8);
				// Input is truncated or zero-padded to eight bytes and then reversed, e.g. {1,2,3}
				// becomes {0,0,0,0,0,3,2,1} before the XOR. The ref parameter returns the result.
				Array.Resize(ref ivData, 8);
				Array.Reverse(ivData);
				for(int I=0; I<8; ++I)
					ivData[I] ^= dbCert[I];

				con.Close();			
			}
		}
		#endregion			
	}
}
