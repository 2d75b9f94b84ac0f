/*
 * While the touch sensor is pressed it does nothing. When released, it raises the alarm if IR
 * sensor 0 reads 1: Pinza at 1, a sound, a pause, then Pinza back at -0.8. Otherwise it plays a
 * sound and waits for touch again.
 */
using UnityEngine;



public class Activity8 : Activity
{
	
	int step = -1;
	
	protected override void Reset()
	{
		step = -1;
		Pinza (-0.8f, 1);
	}
	
	protected override void AI() {
		if (STARTED) {
			if(step<0)
			{
				if (RobotControllerBLE.CheckTouch () == false) {
					if (RobotControllerBLE.CheckVisibilityIR (0) == 1) {
						LOG ("ALLARME!!!!");
						Pinza (1, 0.25f);
						RobotControllerBLE.PlaySound (2, false);
						step = 0;//pinza ammosciata
					} else {
						RobotControllerBLE.PlaySound(1, false);
						Pause (2);
						step = 2;
						//ASpetta 2 secondi	
					}
				}
				return;
			}
			
			if (st == state.READY) {
					switch (step) {
					case 0:
						LOG ("ALLARME!!!! PAUSA!");
						Pause (2);
						step++;
						break;
					case 1:
						LOG ("RESET AND WAIT PESO");
						Pinza (-0.8f, 0.4f);
						step++;
						break;
					case 2:
						if (RobotControllerBLE.CheckTouch ()) {
							LOG ("OGGETTO POSATO!! MODALITA' GUARDIANO!");
							step = -1;
						}
						break;
						
					}
				}
		}
	}
}
