/*
 * Keeps the starting stock of goods and workers, and works out population and per-resource
 * balances by summing over every structure on the map. Nothing is cached: Population, GetDeficit
 * and GetROC walk Game.Map.AllStructures on each call. They index each structure's produced and
 * consumed items by key, so those keys must exist there. Inventory is created in Start, so it is
 * null until Start has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Ld31
{
    public class Economy : Root
    {
        /// <summary>
        /// Highest population seen so far. It is raised only as a side effect of reading
        /// Population.
        /// </summary>
        public Int32 PopulationMax = 0;
        // ^ força de trabalho
        public Dictionary<String, Int32> Inventory;

        private void Update ()
        {
        }

        private void Start()
        {
            this.Inventory = new Dictionary<String, int>()
            {
                {"Wood",            300},
                {"Stone",           5},
                {"Steel",           0},
                {"Grain",           150},
                {"Meat",            0},
                {"Fish",            0},
                {"Tools",           5},
                {"Toys",            0},
                {"Jewels",          0},
                {"Manual",          150},
                {"Skilled",         0},
                {"Specialized",     0},
            };
        }

        public Int32 Population
        {
            get
            {
                Int32 population = 0;
                foreach (Structure structure in this.Game.Map.AllStructures)
                {
                    if (structure.Type == StructureType.House && structure.IsActive)
                    {
                        // Each active house adds its produced workers of all three tiers, and
                        // inactive houses add nothing.
                        population += structure.ProducedResources.Items["Manual"] +      
                                      structure.ProducedResources.Items["Skilled"] +     
                                      structure.ProducedResources.Items["Specialized"];  
                    }
                }

                // Adds one person before the first building is placed, and also throughout the
                // first 300 seconds of Time.time even after that.
                if (!this.Game.Ui.FirstBuildingPlaced || Time.time < 300)
                    population += 1;

                if (population > this.PopulationMax)
                    this.PopulationMax = population;

                return population;
            }
        }

        /// <summary>
        /// Consumption counts every non-PowerUp structure, active or not, while production counts
        /// only active ones, so a positive result is a shortfall. For example, an inactive house
        /// needing 10 Grain and an active farm making 4 give 6.
        /// </summary>
        public Int32 GetDeficit (String key)
        {
            Int32 productionTotal = 0;
            Int32 consumptionTotal = 0;

            foreach (Structure structure in this.Game.Map.AllStructures)
            {
                if (structure.Type != StructureType.PowerUp && structure.IsActive)
                    productionTotal += structure.ProducedResources.Items[key];

                if (structure.Type != StructureType.PowerUp)
                    consumptionTotal += structure.ConsumedResources.Items[key];
            }  

            return consumptionTotal - productionTotal;
        }

        /// <summary>
        /// Net rate from active non-PowerUp structures only: produced minus consumed, so 5 made and
        /// 2 used gives 3. Inactive structures leave the result unchanged.
        /// </summary>
        public Int32 GetROC (String key)
        {
            Int32 productionTotal = 0;
            Int32 productionConsumption = 0;
            Int32 consumptionTotal = 0;

            foreach (Structure structure in this.Game.Map.AllStructures)
            {
                if (structure.Type != StructureType.PowerUp && structure.IsActive)
                {
                    productionTotal += structure.ProducedResources.Items[key];
                    productionConsumption += structure.ConsumedResources.Items[key];
                }

                if (structure.Type != StructureType.PowerUp)
                    consumptionTotal += structure.ConsumedResources.Items[key];
            }  

            return productionTotal - productionConsumption;
        }
    }
}
