/// <summary>
/// Horner form of a + b*u + c*u² + d*u³; with all coefficients 1 and u=2 it gives 15.
/// </summary>
public class Cubic  {

	float a;
	float b;
	float c;
	float d;
	
	public Cubic(float a,float b,float c,float d)
	{
		this.a=a;
		this.b=b;
		this.c=c;
		this.d=d;
	}

	public float eval(float u)
	{
		return ((d*u + c)*u + b)*u + a;
	}
}
