/*
 * Two WebClient subclasses that add no members of their own.
 */
using System.Net;

namespace OMN3.Download
{
	public class PatientWebClientFast : WebClient
	{
	}

	public class PatientWebClientSlow : WebClient
	{
	}
}
