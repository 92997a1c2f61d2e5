using System;

namespace ThemedTestApp
{
	class ExCEDDQuant
	{
		/// <summary>
		/// Input has 168 bins. The first 24 are quantized here and the remaining 144 by CEDDQuant.
		/// Every output value is 0..7.
		/// </summary>
		public double[] Apply(double[] EXPCEEDHistogram) {

			double[] inputColorImage = new double[144];
			double[] result = new double[168];// quantized CEDD Histogram
			CEDDQuant cq = new CEDDQuant();
			double[] quantTable = { 0.001518425802959032,
					0.04043367439856533, 0.09047967262360938,
					0.15451072120168283, 0.2463858521565863,
					0.380133588401792, 0.5649022419366022,
					0.8021826581754772
			};
			// We have only 144 bins unlike the FCTH, which has 192 bins
			double[] temp = new double[15];


			for (int j = 0; j < 144; j++) {
				// The CEDD part starts after the 24 leading bins.
				inputColorImage[j] = EXPCEEDHistogram[24+j];

			}

			inputColorImage = cq.Apply(inputColorImage); // we are quantising the CEDD

			// copying the CEDD Quantized result back into the main result
			// so we get back a 168 bin quantized histogram output
			for (int j = 24; j < 168; j++) {
				result[j] = inputColorImage[j - 24];
			}
			// quantization of EHD
			for (int i = 0; i < 24; i++) {
				result[i] = 0;
				for (int j = 0; j < 8; j++) {
					// quantTable is already in unit scale, so no division is needed. Only the
					// first 8 slots of temp are used.
					temp[j] = Math.Abs(EXPCEEDHistogram[i] - quantTable[j]);
				}
				double min = 1;
				for (int j = 0; j < 8; j++) {
					if (temp[j] < min) {
						min = temp[j];
						result[i] = j;
					}
				}
			}
			return result;
		}
	}
}
