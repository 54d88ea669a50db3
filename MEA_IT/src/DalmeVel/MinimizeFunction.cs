/*
 * Minimizes a MinFunction by the Nelder–Mead downhill simplex method, starting from values and
 * initial_step, which the caller fills after construction and before calling Minimize. Minimize
 * builds a simplex of N+1 vertices. On each pass it ranks them and stops once the relative spread
 * between the worst and best values falls under rTol. Otherwise it replaces the worst vertex by a
 * reflected, expanded or contracted point, or shrinks the whole simplex toward the best. On return
 * values holds the best vertex, iterations holds the pass count, and the result is the function
 * value there.
 */
using System;

namespace DalmeVel
{
    class MinimizeFunction
    {
        private MinFunction function;
        /// <summary>
        /// Upper bound on simplex passes; iterations keeps this value when the tolerance is never
        /// met.
        /// </summary>
        private int MaxIter = 1000;
        /// <summary>
        /// Relative tolerance on the spread between the worst and best vertex values.
        /// </summary>
        private double rTol = 0.00000001;
        public int iterations;
        /// <summary>
        /// Start point on input and best vertex on output of Minimize; its length is the function's
        /// N.
        /// </summary>
        public double[] values;
        /// <summary>
        /// Offset added to coordinate j of vertex j to build the initial simplex; a zero entry
        /// makes that vertex coincide with the start point.
        /// </summary>
        public double[] initial_step;

		/// <summary>
		/// Both arrays are allocated zero-filled, so the start point and steps must be set before
		/// Minimize is called.
		/// </summary>
		public MinimizeFunction(MinFunction function)
		{
			this.function = function;
            values = new double[function.GetN()];
            initial_step = new double[function.GetN()];
		}

		public double Minimize()
		{
            int i, j, worst, secondWorst, best;
            double error;
            double[][] point = new double[function.GetN() + 1][];
            double[] val = new double[function.GetN() + 1];
            double[] mean = new double[function.GetN()];
            double[] reflected = new double[function.GetN()];
            double[] expanded = new double[function.GetN()];
            double[] contracted = new double[function.GetN()];
            for (i = 0; i < function.GetN() + 1; i++)
            {
                point[i] = new double[function.GetN()];
            }
            // Vertex i for i < N is the start point moved by initial_step[i] along axis i; vertex
            // N never meets i == j, so it is the start point itself. For N = 2, start (1,1) and
            // steps (0.5,0.5) give (1.5,1), (1,1.5) and (1,1).
            for (i = 0; i < function.GetN() + 1; i++)
            {
                for (j = 0; j < function.GetN(); j++)
                {
                    point[i][j] = values[j];
                    if (i == j)
                    {
                        point[i][j] += initial_step[j];
                    }
                }
            }
            for (i = 0; i < function.GetN() + 1; i++)
            {
                val[i] = function.Function(point[i]);
            }
            iterations = MaxIter;
            best = 0;
            for (int x = 0; x < MaxIter; x++)
            {
                // worst and secondWorst start at fixed indices, so this needs N >= 2 (three
                // vertices) or val[worst] reads past the end.
                worst = 2;
                secondWorst = 1;
                best = 0;
                for (i = 0; i < function.GetN() + 1; i++)
                {
                    if (val[i] < val[best])
                    {
                        best = i;
                    }
                    if (val[i] > val[worst])
                    {
                        secondWorst = worst;
                        worst = i;
                    }
                    else if (i != worst && val[i] > val[secondWorst])
                    {
                        secondWorst = i;
                    }
                }
                // The error is the spread relative to the mean magnitude: worst 1.0 and best 0.99
                // give 2*0.01/1.99 ≈ 0.01, far above rTol. When both values are zero the division
                // is avoided and the search stops.
                if (Math.Abs(val[worst]) + Math.Abs(val[best]) > 0)
                {
                    error = 2 * Math.Abs(val[worst] - val[best]) / (Math.Abs(val[worst]) + Math.Abs(val[best]));
                }
                else
                {
                    error = 0;
                }
                if (error < rTol)
                {
                    iterations = x;
                    break;
                }
                // Centroid of the N vertices other than the worst, which is why the sum is divided
                // by N rather than N+1.
                for (j = 0; j < function.GetN(); j++)
                {
                    mean[j] = 0;
                }
                for (i = 0; i < function.GetN() + 1; i++)
                {
                    if (i != worst)
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            mean[j] += point[i][j];
                        }
                    }
                }
                for (j = 0; j < function.GetN(); j++)
                {
                    mean[j] /= function.GetN();
                }
                // Reflection mirrors the worst vertex through the centroid: centroid 1 and worst 0
                // give 2.
                for (j = 0; j < function.GetN(); j++)
                {
                    reflected[j] = 2 * mean[j] - point[worst][j];
                }
                double val_reflected = function.Function(reflected);
                // A reflection at least as good as the best tries going three times as far from
                // the centroid (worst 0, centroid 1 gives 4), keeping the expansion only if it
                // strictly beats the best.
                if (val_reflected <= val[best])
                {
                    for (j = 0; j < function.GetN(); j++)
                    {
                        expanded[j] = 3 * reflected[j] - 2 * mean[j];
                    }
                    double val_expanded = function.Function(expanded);
                    if (val_expanded < val[best])
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[worst][j] = expanded[j];
                        }
                        val[worst] = val_expanded;
                    }
                    else
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[worst][j] = reflected[j];
                        }
                        val[worst] = val_reflected;
                    }
                }
                else if (val_reflected >= val[secondWorst])
                {
                    // A reflection no better than the second worst is kept only if it improves the
                    // worst, and the contraction then starts from whichever point is now the
                    // worst, halfway toward the centroid.
                    if (val_reflected < val[worst])
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[worst][j] = reflected[j];
                        }
                        val[worst] = val_reflected;
                    }
                    for (j = 0; j < function.GetN(); j++)
                    {
                        contracted[j] = 0.5 * point[worst][j] + 0.5 * mean[j];
                    }
                    double val_contracted = function.Function(contracted);
                    if (val_contracted < val[worst])
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[worst][j] = contracted[j];
                        }
                        val[worst] = val_contracted;
                    }
                    else
                    {
                        // When contraction does not improve the worst, every vertex except the
                        // best moves halfway toward it and is re-evaluated, costing N function
                        // calls.
                        for (i = 0; i < function.GetN() + 1; i++)
                        {
                            if (i != best)
                            {
                                for (j = 0; j < function.GetN(); j++)
                                {
                                    point[i][j] = 0.5 * (point[i][j] + point[best][j]);
                                }
                                val[i] = function.Function(point[i]);
                            }
                        }
                    }
                }
                else
                {
                    // A reflection between the best and the second worst replaces the worst vertex
                    // without further trials.
                    for (j = 0; j < function.GetN(); j++)
                    {
                        point[worst][j] = reflected[j];
                    }
                    val[worst] = val_reflected;
                }
            }
            // After running out of iterations the last step may have changed the vertices, so the
            // best one is looked up again.
            for (i = 0; i < function.GetN() + 1; i++)
            {
                if (val[i] < val[best])
                {
                    best = i;
                }
            }
            // Writes the best vertex back into values, overwriting the start point.
            for (j = 0; j < function.GetN(); j++)
            {
                values[j] = point[best][j];
            }

            return val[best];
        }
    }
}
