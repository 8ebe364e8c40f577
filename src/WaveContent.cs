/*
 * Maps each content asset to its path under the Content folder as compile-time string constants,
 * so code loads assets by constant rather than by literal. Nested classes mirror subfolders:
 * Assets holds images and models, Scenes holds the two scene files.
 */
namespace RalriBex.Vr
{
	public sealed class WaveContent
	{
		/// <summary>
		/// Top-level entries sit directly in Content: one sound and three materials; only the
		/// sound's name carries its extension as a suffix.
		/// </summary>
		public const string camera_wav = "Content/camera.wav";
		public const string FormatMaterial = "Content/FormatMaterial.wmat";
		public const string ThumbnailMaterial = "Content/ThumbnailMaterial.wmat";
		public const string TypeMaterial = "Content/TypeMaterial.wmat";
		/// <summary>
		/// Each name here is the file name with the dot turned into an underscore, e.g. ic_play.png
		/// becomes ic_play_png.
		/// </summary>
		public sealed class Assets
		{
			public const string bg_placeholder_photo_png = "Content/Assets/bg_placeholder_photo.png";
			public const string bg_placeholder_video_png = "Content/Assets/bg_placeholder_video.png";
			public const string errorSprite_png = "Content/Assets/errorSprite.png";
			public const string ic_2D_png = "Content/Assets/ic_2D.png";
			public const string ic_3D_png = "Content/Assets/ic_3D.png";
			public const string ic_arrow_back_png = "Content/Assets/ic_arrow_back.png";
			public const string ic_arrow_down_png = "Content/Assets/ic_arrow_down.png";
			public const string ic_arrow_up_png = "Content/Assets/ic_arrow_up.png";
			public const string ic_cardboard_white_png = "Content/Assets/ic_cardboard_white.png";
			public const string ic_cardboard_white_close_png = "Content/Assets/ic_cardboard_white_close.png";
			public const string ic_pause_png = "Content/Assets/ic_pause.png";
			public const string ic_photo_png = "Content/Assets/ic_photo.png";
			public const string ic_play_png = "Content/Assets/ic_play.png";
			public const string ic_pointer_hdpi_png = "Content/Assets/ic_pointer_hdpi.png";
			public const string ic_video_png = "Content/Assets/ic_video.png";
			public const string loader_png = "Content/Assets/loader.png";
			public const string memoryErrorSprite_png = "Content/Assets/memoryErrorSprite.png";
			/// <summary>
			/// Models: a single sphere, a left and right pair of spheres, and a centered plane.
			/// </summary>
			public const string oneEyeSphere_fbx = "Content/Assets/oneEyeSphere.fbx";
			public const string planeCenter_fbx = "Content/Assets/planeCenter.fbx";
			public const string snapshot_png = "Content/Assets/snapshot.png";
			public const string twoEyesSphereLeft_fbx = "Content/Assets/twoEyesSphereLeft.fbx";
			public const string twoEyesSphereRight_fbx = "Content/Assets/twoEyesSphereRight.fbx";
		}
		public sealed class Scenes
		{
			/// <summary>
			/// Scene constants drop the extension from their names.
			/// </summary>
			public const string ListScene = "Content/Scenes/ListScene.wscene";
			public const string ViewerScene = "Content/Scenes/ViewerScene.wscene";
		}
	}
}
