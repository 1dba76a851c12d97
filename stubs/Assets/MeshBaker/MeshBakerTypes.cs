// Stand-in for the MeshBaker asset (DigitalOpus.MB.Core): MB_MaterialAndUVRect and ShaderTextureProperty, named only as types by src.
namespace DigitalOpus.MB.Core
{
	public class MB_MaterialAndUVRect
	{
	}

	public class ShaderTextureProperty
	{
	}
}
