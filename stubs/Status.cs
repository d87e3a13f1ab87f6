// Stand-in for the Google Play services Status that src/'s Result interface names; nothing calls it.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
