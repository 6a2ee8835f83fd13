/*
 * Watches the camera for a gun built from coloured parts, sampling one frame about once a second
 * until a gun is confirmed. Each processed frame is converted pixel by pixel to HSV inside fixed
 * rectangles, and the share of pixels in each colour range decides the colour of the nozzle, then
 * the body, then the ammo. The ammo rectangle depends on the body colour. A stage that finds
 * nothing ends that frame early. A gun counts as detected only after the same three colours repeat
 * over several processed frames; after that, frames are no longer processed until resetGunDetected
 * is called.
 */
using UnityEngine;
using System;

public class GunDetector : MonoBehaviour {
	
	public enum GunPartColor {
		NotDetected,
		Yellow,
		Green,
		Red,
		Blue,
		Orange
	}
	
	const bool SHOW_DEBUG = false;
	const int PROCESS_FPS = 1;
	const int AUTO_FOCUS = 4;
	const int NUM_DETECTIONS = 3;
	
	private string output;
	private string image_size;
	public Texture2D whiteDebug;
	private DateTime lastProcessedTime;
	private DateTime lastFocusTime;
	private DateTime fullDetectedTime;
	private bool shouldManualFocus = true;
	private int numTimesDetected;
	
	private double process_time_per_frame_ms;
	
	private bool scanVarsInited = false;
	private float imgWidthRatio;
	private float imgHeightRatio;
	private Rect bodyRect, nozzleRect, ammoBtmRect, ammoTopRect;
	/// <summary>
	/// Each table is indexed [range, bound, channel]: bound 0 is the exclusive lower limit and
	/// bound 1 the exclusive upper limit, with channels hue in degrees, then saturation and value
	/// on 0-255.
	/// </summary>
	private int[,,] nozzleColors;
	private int[,,] ammoColors;
	private int[,,] bodyColors;
	
	private GunPartColor nozzleColor, bodyColor, ammoColor;
	private GunPartColor lastNozzleColor, lastBodyColor, lastAmmoColor;
	private bool gunDetected;
	
	/// <summary>
	/// Parallel to the matching colour table: the range index picked in ProcessFrame is looked up
	/// here to get the part colour.
	/// </summary>
	private GunPartColor[] nozzleColorMap;
	private GunPartColor[] ammoColorMap;
	private GunPartColor[] bodyColorMap;
	
	
	/// <summary>
	/// True when the latest frame found all three parts but the repeat count has not yet confirmed
	/// the gun.
	/// </summary>
	public bool isVerifyingGun
	{
	    get { return !gunDetected && nozzleColor != GunPartColor.NotDetected && ammoColor != GunPartColor.NotDetected && bodyColor != GunPartColor.NotDetected; }
	}
	
	public bool isGunDetected
	{
	    get { return gunDetected; }
	}
	
	/// <summary>
	/// Clearing the last colours makes the next full match count as a change, so confirmation
	/// starts over from zero.
	/// </summary>
	public void resetGunDetected()
	{
	    // search again
	    gunDetected = false;
	    numTimesDetected = 0;
	    lastNozzleColor = lastBodyColor = lastAmmoColor = GunPartColor.NotDetected;
	}
	
	/// <summary>
	/// Returns the colours from the most recent completed check, not the frame in progress.
	/// </summary>
	public GunPartColor getNozzleColor
	{
	    get { return lastNozzleColor; }
	}
	
	public GunPartColor getBodyColor
	{
	    get { return lastBodyColor; }
	}
	
	public GunPartColor getAmmoColor
	{
	    get { return lastAmmoColor; }
	}

	void Start () 
	{
		Debug.Log("Initializing Gun Detection");
		gunDetected = false;
		// Pixel parsing in the search methods expects three bytes per pixel, so this format must
		// match.
		CameraDevice.Instance.SetFrameFormat(Image.PIXEL_FORMAT.RGB888, true);
		lastProcessedTime = DateTime.Now;
		lastFocusTime = DateTime.Now;
		fullDetectedTime = DateTime.Now;
		process_time_per_frame_ms = 1;
		// SetFocusMode reports success. If continuous autofocus is refused, Update triggers
		// autofocus periodically instead.
		shouldManualFocus = !CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}
	
	/// <summary>
	/// Runs once, on the first valid frame, because the rectangles depend on the camera's image
	/// size.
	/// </summary>
	private void initScanningVariables(int imgWidth, int imgHeight)
	{
		Debug.Log("Initializing Scanning Variables");
		
		// The rectangles are laid out for a 480x320 image and scaled to the real one. For example,
		// at 960x640 both ratios are 2, so bodyRect becomes x 310, y 240, width 300, height 192.
		float xRatio = imgWidth/480.0f;
		float yRatio = imgHeight/320.0f;
		
		imgWidthRatio = imgWidth;
		imgHeightRatio = imgHeight;
	
		// rectangle of search areas (for faster processing)
		// based on marker pixel location and ratio
		
		
		// Adjust with new parts
		bodyRect = new Rect(155 * xRatio, 120 * yRatio, 150 * xRatio, 96 * yRatio);
		nozzleRect = new Rect(310 * xRatio, 85 * yRatio, 100 * xRatio, 120 * yRatio);
		ammoBtmRect = new Rect(263 * xRatio, 207 * yRatio, 80 * xRatio, 95 * yRatio);
		ammoTopRect = new Rect(125 * xRatio , 15 * yRatio, 90 * xRatio, 100 * yRatio);
		
		// nozzle needs 3 sets of color ranges
		int[,] nozzle1LowerHSV = new int[,] {{165,70,80},{270,255,255}};
		int[,] nozzle2LowerHSV = new int[,] {{70,80,40},{120,255,255}};
		int[,] nozzle3LowerHSV = new int[,] {{30,30,40},{70,255,255}};
		// Red hues wrap past 360, so red is given as two ranges, 340-360 and 0-20. Both of those
		// indices map to Red in the ammo and body tables.
		int[,] nozzle1UpperHSV = new int[,] {{340,70,0},{360,255,255}};
		int[,] nozzle2UpperHSV = new int[,] {{0,150,0},{20,255,255}};
		int[,] nozzle3UpperHSV = new int[,] {{10,80,50},{40,255,225}};
		
		int numNozzleColors = 3;
		
		nozzleColors = new int[numNozzleColors,2,3];
		// The loops copy each two-by-three literal into slice [range, bound, channel] of the
		// combined table.
		for(int i = 0; i < 3; i++)
		{
			for(int j = 0; j < 2; j++)
			{
				nozzleColors[0,j,i] = nozzle1LowerHSV[j,i];
				nozzleColors[1,j,i] = nozzle2LowerHSV[j,i];
				nozzleColors[2,j,i] = nozzle3LowerHSV[j,i];
			}
		}
		nozzleColorMap = new GunPartColor[numNozzleColors];
		nozzleColorMap[0] = GunPartColor.Blue;
		nozzleColorMap[1] = GunPartColor.Green;
		nozzleColorMap[2] = GunPartColor.Yellow;
		
		// ammo needs 5 sets of color ranges
		int[,] ammo1LowerHSV = new int[,] {{165,70,80},{270,255,255}};
		int[,] ammo2LowerHSV = new int[,] {{10,80,50},{40,255,225}};
		int[,] ammo3LowerHSV = new int[,] {{340,70,0},{360,255,255}};
		int[,] ammo3UpperHSV = new int[,] {{0,150,0},{20,255,255}};
		int[,] ammo4LowerHSV = new int[,] {{30,30,40},{70,255,255}};
		
		int numAmmoColors = 5;
		
		ammoColors = new int[numAmmoColors,2,3];
		for(int i = 0; i < 3; i++)
		{
			for(int j = 0; j < 2; j++)
			{	
				ammoColors[0,j,i] = ammo1LowerHSV[j,i];
				ammoColors[1,j,i] = ammo2LowerHSV[j,i];
				ammoColors[2,j,i] = ammo3LowerHSV[j,i];
				ammoColors[3,j,i] = ammo3UpperHSV[j,i];
				ammoColors[4,j,i] = ammo4LowerHSV[j,i];
			}
		}
		ammoColorMap = new GunPartColor[numAmmoColors];
		ammoColorMap[0] = GunPartColor.Blue;
		ammoColorMap[1] = GunPartColor.Orange;
		ammoColorMap[2] = GunPartColor.Red;
		ammoColorMap[3] = GunPartColor.Red;
		ammoColorMap[4] = GunPartColor.Yellow;
		
		// body needs 4 sets of color ranges
		int[,] body1LowerHSV = new int[,] {{165,70,80},{270,255,255}};
		int[,] body2LowerHSV = new int[,] {{70,80,40},{120,255,255}};
		int[,] body3LowerHSV = new int[,] {{340,70,0},{360,255,255}};
		int[,] body3UpperHSV = new int[,] {{0,150,0},{20,255,255}};
		
		int numBodyColors = 4;
		
		bodyColors = new int[numBodyColors,2,3];
		for(int i = 0; i < 3; i++)
		{
			for(int j = 0; j < 2; j++)
			{	
				bodyColors[0,j,i] = body1LowerHSV[j,i];
				bodyColors[1,j,i] = body2LowerHSV[j,i];
				bodyColors[2,j,i] = body3LowerHSV[j,i];
				bodyColors[3,j,i] = body3UpperHSV[j,i];
			}
		}
		bodyColorMap = new GunPartColor[numBodyColors];
		bodyColorMap[0] = GunPartColor.Blue;
		bodyColorMap[1] = GunPartColor.Green;
		bodyColorMap[2] = GunPartColor.Red;
		bodyColorMap[3] = GunPartColor.Red;
	
		scanVarsInited = true;
	}
	
	/// <summary>
	/// Returns a translucent colour for a part, with alpha 0.2. Orange shares yellow, and
	/// NotDetected falls back to white.
	/// </summary>
	private Color getColorFromGunPartColor(GunPartColor gpColor)
	{
		Color toReturn = Color.white;
	    
		switch(gpColor)
		{
			case GunPartColor.Yellow:
				toReturn = Color.yellow;
			break;
			case GunPartColor.Green:
				toReturn = Color.green;
			break;
			case GunPartColor.Blue:
				toReturn = Color.blue;
			break;
			case GunPartColor.Red:
				toReturn = Color.red;
			break;
			case GunPartColor.Orange :
				toReturn = Color.yellow;
			break;
			default:
				toReturn = Color.white;
			break;
		}

		toReturn.a = 0.20f;
		return toReturn;
	}

	void OnGUI() 
	{
	}
	
	/// <summary>
	/// Hue comes out in degrees, saturation and value on a 0-255 scale, matching the range tables.
	/// </summary>
	public float[] ConvertRGBToHSV(int r, int g, int b)
	{
		// Uses the standard max/min hue formula. step and odd pick the sector from whichever
		// channel is the minimum.
		float[] hsvValues = new float[] {0,0,0};
		
		float red = r/255.0f;
		float green = g/255.0f;
		float blue = b/255.0f;
		
		float minValue = Mathf.Min(red, Mathf.Min(green, blue));
		float maxValue = Mathf.Max(red, Mathf.Max(green, blue));
		
		// valid value
		if (minValue == maxValue) {
			// Grey pixels, where all channels are equal, leave hue and saturation at 0 and return
			// only the value.
			hsvValues[2] = minValue * 255;
			return hsvValues;
		}
			
		float step = (red != minValue) ? ((blue != minValue) ? blue - red : red - green) : green - blue;
		
		int odd = (red != minValue) ? ((blue != minValue) ?  5 : 1) : 3;
		
		// Worked cases: pure green has red as the minimum, so step = 1, odd = 3 and hue = 60*(3-1)
		// = 120. Pure blue gives step = -1, so hue = 60*(3+1) = 240. Yellow has blue as the
		// minimum, so step = 0, odd = 1 and hue = 60. The result lies in 0-360.
		hsvValues[0] =  60 * (odd - (step / (maxValue - minValue)));
		hsvValues[1] = ((maxValue - minValue)/ maxValue) * 255;
		hsvValues[2] = maxValue * 255;
		return hsvValues;
	}
	
	/// <summary>
	/// Same counting as SearchAreaForColors, but it also writes the min, max and average H, S and V
	/// of the sampled pixels into output.
	/// </summary>
	int[] SearchAreaForColorsWithDebug(byte[] data, int imageWidth, Rect area, int[,,] colorHSVRanges)
	{
		// need to stride in X by 3 (to accomadate RGB (3 color channels)
		int numRanges = colorHSVRanges.GetLength(0);
		int[] colorCounts = new int[numRanges];
		int r,g,b,index;
		int totalPixels = 0;
		float[] newRGBHSV;
		
		float[] min = new float[]{0,9999,0};
		float[] max = new float[]{0,0,0};
		float[] running_avg = new float[]{0,0,0};;
		
		for(int i = 0; i < 3; i++)
		{
			running_avg[i] = 0;
			min[i] = 9999;
			max[i] = 0;
		}
		
		// Only every second row and column is sampled, so a 100x120 rectangle reads 50x60 = 3000
		// pixels.
		for(int y = (int)area.y; y < (area.height+area.y); y+= 2)
		{
			for(int x = (int)area.x; x < (area.width+area.x); x+= 2)
			{
				// rgb is 3 (0-2)
				index = y * imageWidth * 3 + x * 3;
				newRGBHSV = ConvertRGBToHSV((int)data[index],(int)data[index+1],(int)data[index+2]);
				
				for(int range = 0; range < numRanges; range++)
				{
					if(newRGBHSV[0] > colorHSVRanges[range,0,0] &&  
					   newRGBHSV[1] > colorHSVRanges[range,0,1] && 
					   newRGBHSV[2] > colorHSVRanges[range,0,2] &&
					   newRGBHSV[0] < colorHSVRanges[range,1,0] && 
					   newRGBHSV[1] < colorHSVRanges[range,1,1] && 
					   newRGBHSV[2] < colorHSVRanges[range,1,2])
					{
						colorCounts[range]++;
					}
				}
				for(int h = 0; h < 3; h++)
				{
					if(newRGBHSV[h] < min[h])
						min[h] = newRGBHSV[h];
					if(newRGBHSV[h] > max[h])
						max[h] = newRGBHSV[h];
					running_avg[h] += newRGBHSV[h];
				}
				totalPixels++;
			}
			
		}
		
		for(int i = 0; i < numRanges; i++)
		{
			colorCounts[i] = (int)(((float)colorCounts[i]/(float)totalPixels)*100);
		}
	
		output = string.Format("Range H:{0:N1}-{1:N1} S:{2:N2}-{3:N2} V:{4:N2}-{5:N2}",min[0],max[0],min[1],max[1],min[2],max[2]);
		output += String.Format("Avg H:{0:N1} S:{1:N2} V:{2:N2}", running_avg[0]/totalPixels, running_avg[1]/totalPixels, running_avg[2]/totalPixels);
		
		
		return colorCounts;
	}
	
	/// <summary>
	/// Returns, for each range, the truncated percentage of sampled pixels whose H, S and V all lie
	/// strictly between that range's bounds.
	/// </summary>
	int[] SearchAreaForColors(byte[] data, int imageWidth, Rect area, int[,,] colorHSVRanges)
	{
		// need to stride in X by 3 (to accomadate RGB (3 color channels)
		int numRanges = colorHSVRanges.GetLength(0);
		int[] colorCounts = new int[numRanges];
		int r,g,b,index;
		int totalPixels = 0;
		float[] newRGBHSV = null;
		
		for(int y = (int)area.y; y < (area.height+area.y); y+= 2)
		{
			for(int x = (int)area.x; x < (area.width+area.x); x+= 2)
			{
				// rgb is 3 (0-2)
				index = y * imageWidth * 3 + x * 3;
				newRGBHSV = ConvertRGBToHSV((int)data[index],(int)data[index+1],(int)data[index+2]);
				
				// Ranges may overlap, so one pixel can count toward several ranges, and the
				// percentages need not add up to 100.
				for(int range = 0; range < numRanges; range++)
				{
					if(newRGBHSV[0] > colorHSVRanges[range,0,0] &&  
					   newRGBHSV[1] > colorHSVRanges[range,0,1] && 
					   newRGBHSV[2] > colorHSVRanges[range,0,2] &&
					   newRGBHSV[0] < colorHSVRanges[range,1,0] && 
					   newRGBHSV[1] < colorHSVRanges[range,1,1] && 
					   newRGBHSV[2] < colorHSVRanges[range,1,2])
					{
						colorCounts[range]++;
					}
				}
				totalPixels++;
			}
			
		}
		
		for(int i = 0; i < numRanges; i++)
		{
			// Integer percent, truncated. For example, 1234 matches out of 3000 samples gives 41.
			colorCounts[i] = (int)(((float)colorCounts[i]/(float)totalPixels)*100);
		}
		
		return colorCounts;
	}
	
	/// <summary>
	/// Runs the nozzle, body and ammo checks in order, then updates the repeat count that confirms
	/// a gun.
	/// </summary>
	void ProcessFrame()
	{
		CameraDevice cam = CameraDevice.Instance;
		
		Image img = null;
		if(cam != null)
			img = cam.GetCameraImage(Image.PIXEL_FORMAT.RGB888);
		
		if(img!=null && img.IsValid())
		{
			byte[] data = img.Pixels;
			int imageWidth = img.Width;
			int imageHeight = img.Height;
			
			image_size = img.BufferWidth+" x "+img.BufferHeight;
	
			if(!scanVarsInited)
				initScanningVariables(imageWidth,imageHeight);
				
			// Part colours are cleared before the checks, so an early return leaves the later
			// parts NotDetected for this frame.
			nozzleColor = GunPartColor.NotDetected;
			bodyColor = GunPartColor.NotDetected;
			ammoColor = GunPartColor.NotDetected;
			output = string.Empty;
		
			int[] results;
			
			Debug.Log("Searching");
			
			// nozzle
			results = SearchAreaForColors(data,imageWidth,nozzleRect,nozzleColors);
			
			Debug.Log("Finished searching");
			
			int selectedColor = -1;
			float maxPixels = 0;
			output = "Detected";
			for(int i= 0; i < nozzleColors.GetLength(0); i++)
			{
				output += " "+results[i]+"%";
				// A range wins only above 10 percent, and only when it beats the best so far. On
				// ties the lower index wins: results {5, 40, 40} select index 1.
				if(results[i] > 10 && results[i] > maxPixels)
				{
					maxPixels = results[i];
					selectedColor = i;
				}
			}
			
			if(selectedColor != -1)
			{
				Debug.Log("Found nozzle");
				nozzleColor = nozzleColorMap[selectedColor];
			}
			else
			{
				Debug.Log("Can't find nozzle");
				// An early return here, or when the body is missing, leaves numTimesDetected and
				// the last colours unchanged.
				return;
			}
	
			// body
			results = SearchAreaForColors(data,imageWidth,bodyRect,bodyColors);
			selectedColor = -1;
			maxPixels = 0;
			for(int i= 0; i < bodyColors.GetLength(0); i++)
			{
				if(results[i] > 10 && results[i] > maxPixels)
				{
					maxPixels = results[i];
					selectedColor = i;
				}
			}
			
			if(selectedColor != -1)
			{
				bodyColor = bodyColorMap[selectedColor];
			}
			else
			{
				return;
			}
	
			// ammo
			
			if(bodyColor == GunPartColor.Red)
			{
				results = SearchAreaForColors(data,imageWidth,ammoTopRect,ammoColors);
			}
			else
			{
				results = SearchAreaForColors(data,imageWidth,ammoBtmRect,ammoColors);
			}
			
			selectedColor = -1;
			maxPixels = 0;
			for(int i= 0; i < ammoColors.GetLength(0); i++)
			{
				if(results[i] > 10 && results[i] > maxPixels)
				{
					maxPixels = results[i];
					selectedColor = i;
				}
			}
			
			// A missing ammo colour does not return early. ammoColor stays NotDetected, which
			// resets the count below.
			if(selectedColor != -1)
			{
				ammoColor = ammoColorMap[selectedColor];
			}
			
			gunDetected = false;
			if(bodyColor != GunPartColor.NotDetected && ammoColor != GunPartColor.NotDetected && nozzleColor != GunPartColor.NotDetected)
			{
				// Compared with the previous completed frame. The first full match differs from
				// NotDetected and sets the count to 0, so confirming takes NUM_DETECTIONS + 1
				// consecutive matching frames: four with the current constant.
				if(bodyColor == lastBodyColor && ammoColor == lastAmmoColor && nozzleColor == lastNozzleColor)
				{
					numTimesDetected++;
				
					// iterate number of times found to determine ready
					if(numTimesDetected >= NUM_DETECTIONS)
					{
						gunDetected = true;
					}
				}
				else
				{
					// no match, reset count
					numTimesDetected = 0;
				}
			}
			else
			{
				numTimesDetected = 0;
			}
			
			// Stored for the next comparison; these values are also what the public colour getters
			// return.
			lastBodyColor = bodyColor;
			lastAmmoColor = ammoColor;
			lastNozzleColor = nozzleColor;
		}
		else
		{
			Debug.Log("Can't get image");
		}
	}
	
	void Update () 
	{
		// Once a gun is confirmed, frame processing stops until resetGunDetected clears the flag.
		if(!gunDetected)
		{
			DateTime now = DateTime.Now;
			TimeSpan elapsedSpan = new TimeSpan(now.Ticks - lastProcessedTime.Ticks);
			// only process PROCESS_FPS times per second
			if(elapsedSpan.TotalMilliseconds > (1000 / PROCESS_FPS))
			{
				lastProcessedTime = DateTime.Now;
				
				
				ProcessFrame();
				// Records how long ProcessFrame took. The timestamp is then reset, so the next
				// interval is measured from the end of processing.
				process_time_per_frame_ms = (new TimeSpan(DateTime.Now.Ticks - lastProcessedTime.Ticks)).TotalMilliseconds;
				lastProcessedTime = DateTime.Now;
			}
		}
		
		if(shouldManualFocus)
		{
			// Fires once more than AUTO_FOCUS seconds have passed since the last trigger.
			// Triggering repeats while SetFocusMode keeps reporting success, and stops once it
			// returns false.
			if((new TimeSpan(DateTime.Now.Ticks - lastFocusTime.Ticks)).TotalSeconds > AUTO_FOCUS)
			{
				shouldManualFocus = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
				lastFocusTime = DateTime.Now;
			}
		}
	}
}
