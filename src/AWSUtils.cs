using UnityEngine;
using System;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

/// <summary>
/// Uploads files to the S3 bucket that the settings name, through the AWS SDK.
/// </summary>
public class AWSUtils
{
	// The key of the last file uploaded, e.g. log/<date>/<time>_<device>.txt; null until one succeeds.
	public string last_uploaded_s3_path = null;

	AmazonS3Client client;

	private AWSUtils()
	{
		// Path-style addressing and checksums only when required suit a local S3 server such as s3rver.
		AmazonS3Config config = new AmazonS3Config {
			ServiceURL = Settings.get("s3_service_url"),
			ForcePathStyle = true,
			RequestChecksumCalculation = RequestChecksumCalculation.WHEN_REQUIRED,
			ResponseChecksumValidation = ResponseChecksumValidation.WHEN_REQUIRED
		};
		client = new AmazonS3Client(new BasicAWSCredentials(Settings.get("s3_access_key"), Settings.get("s3_secret_key")), config);
	}

	protected static AWSUtils instance = null;

	//---

	/// <summary>
	/// Returns once the upload has finished or failed; a failure is logged and leaves last_uploaded_s3_path as it was.
	/// </summary>
	public void upload(string local_path, string s3_name)
	{
		string key = s3_name.Replace('\\', '/');
		try
		{
			PutObjectRequest request = new PutObjectRequest {
				BucketName = Settings.get("s3_bucket"),
				Key = key,
				FilePath = local_path,
				UseChunkEncoding = false
			};
			client.PutObjectAsync(request).GetAwaiter().GetResult();
			last_uploaded_s3_path = key;
			Debug.Log("AWSUtils: uploaded " + key);
		}
		catch (Exception e)
		{
			Debug.Log("AWSUtils: upload of " + local_path + " failed: " + e.Message);
		}
	}

	public static AWSUtils get_instance()
	{
		if(instance == null)
		{
			instance = new AWSUtils();
		}
		return instance;
	}
}
