using System;

namespace DalmeVel
{
    /// <summary>
    /// Nelder-Mead simplex minimizer over the N parameters of a MinFunction. Set values (start
    /// point) and initial_step before calling Minimize; afterwards values holds the best point
    /// found.
    /// </summary>
    class MinimizeFunction
    {
        private MinFunction function;
        private int MaxIter = 1000;
        /// <summary>
        /// Relative spread between best and worst vertex below which the search stops.
        /// </summary>
        private double rTol = 0.00000001;
        /// <summary>
        /// Set to MaxIter when the loop runs out without converging, otherwise to the iteration at
        /// which the tolerance was met.
        /// </summary>
        public int iterations;
        public double[] values;
        public double[] initial_step;

		public MinimizeFunction(MinFunction function)
		{
			this.function = function;
            values = new double[function.GetN()];
            initial_step = new double[function.GetN()];
		}

		public double Minimize()
		{
            int i, j, big, small, stop;
            double error;
            double[][] point = new double[function.GetN() + 1][];
            double[] val = new double[function.GetN() + 1];
            double[] mean = new double[function.GetN()];
            double[] ref_ = new double[function.GetN()];
            double[] resp = new double[function.GetN()];
            double[] resp2 = new double[function.GetN()];
            for (i = 0; i < function.GetN() + 1; i++)
            {
                point[i] = new double[function.GetN()];
            }
            // Simplex of N+1 vertices: vertex i is the start point shifted by initial_step[i]
            // along axis i; the last vertex (i == N) is the start point itself. A zero step makes
            // two vertices coincide.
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
            stop = 0;
            for (int x = 0; x < MaxIter; x++)
            {
                // big and small start at fixed indices, so this needs N >= 2 (three vertices) or
                // val[big] reads past the end.
                big = 2;
                small = 1;
                stop = 0;
                for (i = 0; i < function.GetN() + 1; i++)
                {
                    if (val[i] < val[stop])
                    {
                        stop = i;
                    }
                    if (val[i] > val[big])
                    {
                        small = big;
                        big = i;
                    }
                    else if (i != big && val[i] > val[small])
                    {
                        small = i;
                    }
                }
                // Relative error; e.g. best 1.0 and worst 1.00000001 give 2*1e-8/2.00000001, just
                // under rTol. Both values zero counts as converged.
                if (Math.Abs(val[big]) + Math.Abs(val[stop]) > 0)
                {
                    error = 2 * Math.Abs(val[big] - val[stop]) / (Math.Abs(val[big]) + Math.Abs(val[stop]));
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
                for (j = 0; j < function.GetN(); j++)
                {
                    mean[j] = 0;
                }
                // Centroid of all vertices except the worst one, so the sum is divided by N, not
                // N+1.
                for (i = 0; i < function.GetN() + 1; i++)
                {
                    if (i != big)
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
                for (j = 0; j < function.GetN(); j++)
                {
                    // Reflection of the worst vertex through the centroid.
                    ref_[j] = 2 * mean[j] - 1 * point[big][j];
                }
                double val_ref = function.Function(ref_);
                // Reflected point is at least as good as the best: try expanding twice as far from
                // the centroid (3*ref - 2*mean) and keep whichever is better.
                if (val_ref <= val[stop])
                {
                    for (j = 0; j < function.GetN(); j++)
                    {
                        resp[j] = 3 * ref_[j] - 2 * mean[j];
                    }
                    double val_resp = function.Function(resp);
                    if (val_resp < val[stop])
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[big][j] = resp[j];
                        }
                        val[big] = val_resp;
                    }
                    else
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[big][j] = ref_[j];
                        }
                        val[big] = val_ref;
                    }
                }
                else if (val_ref >= val[small])
                {
                    if (val_ref < val[big])
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[big][j] = ref_[j];
                        }
                        val[big] = val_ref;
                    }
                    for (j = 0; j < function.GetN(); j++)
                    {
                        resp2[j] = 0.5 * point[big][j] + 0.5 * mean[j];
                    }
                    double val_resp = function.Function(resp2);
                    if (val_resp < val[big])
                    {
                        for (j = 0; j < function.GetN(); j++)
                        {
                            point[big][j] = resp2[j];
                        }
                        val[big] = val_resp;
                    }
                    else
                    {
                        // Contraction failed: shrink every vertex halfway toward the best one and
                        // re-evaluate each, costing N function calls.
                        for (i = 0; i < function.GetN() + 1; i++)
                        {
                            if (i != stop)
                            {
                                for (j = 0; j < function.GetN(); j++)
                                {
                                    point[i][j] = 0.5 * (point[i][j] + point[stop][j]);
                                }
                                val[i] = function.Function(point[i]);
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < function.GetN(); j++)
                    {
                        point[big][j] = ref_[j];
                    }
                    val[big] = val_ref;
                }
            }
            // After running out of iterations the last step may have changed the vertices, so the
            // best one is looked up again.
            for (i = 0; i < function.GetN() + 1; i++)
            {
                if (val[i] < val[stop])
                {
                    stop = i;
                }
            }
            for (j = 0; j < function.GetN(); j++)
            {
                values[j] = point[stop][j];
            }

            return val[stop];
        }
    }
}
