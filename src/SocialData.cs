using System;
using System.IO;

/// <summary>
/// Rating and sharing state of WTQPlayer. Fields: Boolean rated, Int32 tweets, Int64 lastTweet,
/// Int32 fbposts, Int64 lastFacebook (dates as DateTime.ToBinary).
/// </summary>
public class SocialData : CloudData
{
	public bool rated;
	public int tweets;
	public DateTime lastTweet;
	public int fbposts;
	public DateTime lastFacebook;

	public SocialData()
	{
	}

	/// <summary>
	/// The flag is set if either side has it, counts keep the larger and dates the later value.
	/// </summary>
	public SocialData(SocialData cloud, SocialData local)
	{
		rated = cloud.rated || local.rated;
		tweets = Math.Max(cloud.tweets, local.tweets);
		lastTweet = cloud.lastTweet > local.lastTweet ? cloud.lastTweet : local.lastTweet;
		fbposts = Math.Max(cloud.fbposts, local.fbposts);
		lastFacebook = cloud.lastFacebook > local.lastFacebook ? cloud.lastFacebook : local.lastFacebook;
	}

	public void FromPlayer()
	{
		WTQPlayer p = WTQPlayer.Instance;
		rated = p.rated;
		tweets = p.tweets;
		lastTweet = p.lastTweet;
		fbposts = p.fbposts;
		lastFacebook = p.lastFacebook;
	}

	public void ToPlayer()
	{
		WTQPlayer p = WTQPlayer.Instance;
		p.rated = rated;
		p.tweets = tweets;
		p.lastTweet = lastTweet;
		p.fbposts = fbposts;
		p.lastFacebook = lastFacebook;
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(rated);
		writer.Write(tweets);
		writer.Write(lastTweet.ToBinary());
		writer.Write(fbposts);
		writer.Write(lastFacebook.ToBinary());
	}

	protected override void Read(BinaryReader reader)
	{
		rated = reader.ReadBoolean();
		tweets = reader.ReadInt32();
		lastTweet = DateTime.FromBinary(reader.ReadInt64());
		fbposts = reader.ReadInt32();
		lastFacebook = DateTime.FromBinary(reader.ReadInt64());
	}
}
